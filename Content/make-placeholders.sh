#!/usr/bin/env bash
# Builds the blank placeholder content, Content/**/*.xnb, for MonoGame DesktopGL: transparent
# backgrounds, overlays and tiles, plain white sprites (the game tints them), DejaVu Sans fonts and
# short silent sounds. Needs dotnet-mgcb 3.8.3 on PATH as mgcb (dotnet tool install dotnet-mgcb),
# ImageMagick's convert, ffmpeg and ffprobe, and fonts-dejavu-core; on arm64 also libfreeimage-dev.
set -euo pipefail
out=$(cd "$(dirname "$0")" && pwd)
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
cd "$work"
# mgcb runs ffmpeg and ffprobe under these names.
mkdir bin
ln -s "$(command -v ffmpeg)" bin/mgcb-ffmpeg
ln -s "$(command -v ffprobe)" bin/mgcb-ffprobe
export PATH="$work/bin:$PATH"

{
  echo "/platform:DesktopGL"
  echo "/outputDir:$out"
  echo "/intermediateDir:$work/obj"
  echo "/compress:True"
  echo "/importer:TextureImporter"
  echo "/processor:TextureProcessor"
} > content.mgcb

# Transparent 960x540: the menus and splashes stretch it to the screen, and the map is laid out
# by the tiles' size (1920x1080 once doubled).
convert -size 960x540 xc:none blank.png
for name in Backgrounds/Blacklist Backgrounds/Help Backgrounds/Loading Backgrounds/Main-2a \
            Overlays/Clouds Overlays/Fade Overlays/Game-Frame-1; do
  echo "/build:blank.png;$name.png" >> content.mgcb
done
for x in 0 1 2 3 4 5 6 7 8; do
  for y in $(seq 0 15); do
    echo "/build:blank.png;Tiles/romania-$x-$y-new.png" >> content.mgcb
  done
done

# White sprites: "size name..." per line.
while read -r size names; do
  convert -size "$size" xc:white "white-$size.png"
  for name in $names; do
    echo "/build:white-$size.png;Sprites/$name.png" >> content.mgcb
  done
done <<'SPRITES'
1x1 Pixel
8x16 B17-Bullet
16x16 Arrow-Left Arrow-Right Cursor
32x32 Button-Y Crosshairs BombSights Enemy-Arrow Smoke HealthIcon GunIcon BombIcon Bomb
36x164 Heatbar
64x64 Flak
256x256 B24 Bf-109-d Bf-110-d Fw-190-d Ju-88-d Me-163-d Me-262-d Anti-Air-d Bunker-d Tank-d
256x256 Construction-Site Refinery Barracks Munitions-Factory Power-Plant Airfield Tank-Factory Test-Facility Oil-Refinery
SPRITES

cp /usr/share/fonts/truetype/dejavu/DejaVuSans.ttf .
echo "/importer:FontDescriptionImporter" >> content.mgcb
echo "/processor:FontDescriptionProcessor" >> content.mgcb
for size in 14 16 20; do
  cat > "Font-$size.spritefont" <<FONT
<?xml version="1.0" encoding="utf-8"?>
<XnaContent xmlns:Graphics="Microsoft.Xna.Framework.Content.Pipeline.Graphics">
  <Asset Type="Graphics:FontDescription">
    <FontName>DejaVuSans.ttf</FontName>
    <Size>$size</Size>
    <Spacing>0</Spacing>
    <UseKerning>true</UseKerning>
    <Style>Regular</Style>
    <DefaultCharacter>*</DefaultCharacter>
    <CharacterRegions>
      <CharacterRegion><Start>&#32;</Start><End>&#126;</End></CharacterRegion>
    </CharacterRegions>
  </Asset>
</XnaContent>
FONT
  echo "/build:Font-$size.spritefont;Fonts/Font-$size.spritefont" >> content.mgcb
done

ffmpeg -loglevel error -f lavfi -i anullsrc=r=44100:cl=mono -t 0.1 silence.wav
echo "/importer:WavImporter" >> content.mgcb
echo "/processor:SoundEffectProcessor" >> content.mgcb
for name in Background Explo1 Explo2 Explo3 Explo4 Fire UI_Misc08 UI_Misc12 UI_Misc17; do
  echo "/build:silence.wav;Sounds/$name.wav" >> content.mgcb
done

mgcb "/@:content.mgcb"
