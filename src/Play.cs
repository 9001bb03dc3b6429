/*
 * Runs one arcade mission. The constructor builds the HUD, Start resets the level, Update advances
 * it one step per call and Draw renders it. Update is a state machine on fSelection: while
 * playing, it scrolls the camera, updates tiles, player and enemies, resolves bomb and bullet
 * hits, tallies kills and refreshes the HUD bars. Once the player is on autopilot and off screen,
 * it passes the tallies to the win or lose menu. Each playing step queues spawnDelegate on the
 * engine's async manager, which rolls weighted tables that exclude the last ground and air type
 * and adds enemies under the same lock on fEnemies that Update and Draw take. Until Start runs,
 * fSelection is NONE and Update only returns it.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Heavy_Payload
{
  public class Play
  {
    /*
      NONE: Special null case for startup
      PLAYING: Simulation is going on
      PAUSED: Pause menu is brought up and game is paused until running again
      LOSE: Lose menu is brought up
      WIN: Win menu is brought up
      QUIT: Exit game or level
      QUIT2: Exit game or level after winning
      REPLAY: Replay level after losing
      CONTINUE: Continue to next level after winning
    */
    public enum Selection
    {
      NONE = -1,
      /// <summary>
      /// FIRST has the same value as PLAYING (0), so Start's FIRST and Update's case FIRST are the
      /// playing state; LAST equals CONTINUE (7).
      /// </summary>
      FIRST = (int)PLAYING,
      PLAYING = 0,
      PAUSED = 1,
      LOSE = 2,
      WIN = 3,
      QUIT = 4,
      QUIT2 = 5,
      REPLAY = 6,
      CONTINUE = 7,
      LAST = (int)CONTINUE,
    };
    protected GameMenu fGameMenu;
    protected GameLose fGameLose;
    protected GameWin fGameWin;

    protected int fMission;
    protected int fDifficulty;

    protected Player fPlayer;
    protected Sprite fBox;
    protected int fHighScore;
    protected FontSprite fHighScoreSprite;
    protected int fScore;
    protected FontSprite fScoreSprite;
    protected Sprite fHealthBar;
    protected Sprite fHealth;
    protected Sprite fHealthIcon;
    protected Sprite fHeatBar;
    protected Sprite fHeat;
    protected Sprite fHeatIcon;
    protected Sprite fBombBar;
    protected Sprite fBomb;
    protected Sprite fBombIcon;
    /// <summary>
    /// Filled with 16 tiles by Initialize and updated and drawn in list order.
    /// </summary>
    protected List<Tile> fTiles;
    protected List<Enemy> fEnemies;

    /// <summary>
    /// Parallel lists: fKills keeps the first killed enemy of each runtime type, and fKillCounters
    /// at the same index counts kills of that type; both go to the win or lose menu.
    /// </summary>
    protected List<Enemy> fKills;
    protected List<int> fKillCounters;

    /// <summary>
    /// Current state, returned by every Update; NONE until Start sets it to FIRST.
    /// </summary>
    protected Selection fSelection;
    /// <summary>
    /// Set only when the target dies while the player's health is above zero; at the end of the
    /// stage it picks the win menu over the lose menu.
    /// </summary>
    protected bool fSuccess;
    protected float fTargetX;

    /// <summary>
    /// The mission's play box: leaving it while in control ends the stage, and ground units spawned
    /// outside it are dropped.
    /// </summary>
    protected Vector2 fBoundingPoint;
    protected Vector2 fBoundingSize;

    protected Sprite fClouds;

    /// <summary>
    /// spawnDelegate increments each timer once per run and spawns when the timer reaches its rate,
    /// then resets it to zero.
    /// </summary>
    protected int fGroundRate;
    protected int fGroundTimer;
    protected int fAirRate;
    protected int fAirTimer;
    /// <summary>
    /// The last spawned type and movement pattern get zero weight on the next roll, so neither
    /// repeats back to back.
    /// </summary>
    protected Objective.Patterns fLastGroundPattern;
    protected Objective.Patterns fLastAirPattern;
    /// <summary>
    /// Built once around spawnDelegate and queued again on every playing update.
    /// </summary>
    protected AsyncDelegate fAsyncDelegate;
    protected string fLastGround = "AntiAir";
    protected string fLastAir = "Me262";

    public Play( int aMission, int aDifficulty )
    {
      fGameMenu = new GameMenu();
      fGameLose = new GameLose();
      fGameWin  = new GameWin();

      fMission    = aMission;
      fDifficulty = aDifficulty;

      fHighScore = 0;
      fScore = 0;

      fTiles = new List<Tile>();
      fEnemies = new List<Enemy>();
      fKills = new List<Enemy>();
      fKillCounters = new List<int>();

      // Initialize fills fTiles, so the lists above must already exist; because it is virtual, a
      // derived override runs here too.
      Initialize();

      fBox = new TextureSprite( "Overlays/Game-Frame-1" );
      fBox.Type = Sprite.Types.HUD;
      // Only X follows the screen width; at 1280 wide the scale is (1.333, 2.0).
      fBox.Scale = new Vector2( 2f * ( Engine.Resolution.X / 1920.0f ), 2.0f );
      fBox.Position = new Vector2( 0.0f, 0.0f );
      fBox.Depth = 0.29f;
 
      // Score
      fScoreSprite = new FontSprite20( fScore.ToString() );
      fScoreSprite.Type = Sprite.Types.HUD;
      fScoreSprite.Text = fScore.ToString();
      Vector2 anchor, extents;
      extents = fScoreSprite.ScaledExtents();
      // Centered horizontally, 110 px from the top of the screen.
      anchor = new Vector2( 0.5f * Engine.Resolution.X, 100.0f + 10 );
      fScoreSprite.Position = anchor;
      fScoreSprite.Depth = 0.28f;
      fScoreSprite.Center();

      // HighScore
      fHighScoreSprite = new FontSprite16( fHighScore.ToString() );
      fHighScoreSprite.Type = Sprite.Types.HUD;
      fHighScoreSprite.Text = fHighScore.ToString();
      extents = fHighScoreSprite.ScaledExtents();
      // The anchor from the score is reused and moved 600 px right, scaled by width, so both texts
      // share a baseline height.
      anchor.X += 600f * ( Engine.Resolution.X / 1920.0f );
      fHighScoreSprite.Position = anchor;
      fHighScoreSprite.Depth = 0.28f;
      fHighScoreSprite.Center();
 
      // Health
      fHealthBar = new TextureSprite( "Sprites/Heatbar" );
      fHealthBar.Type = Sprite.Types.HUD;
      extents = fHealthBar.ScaledExtents();
      // With the origin on the bottom edge, the frame sits above its anchor, 120 px up from the
      // screen bottom.
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ), Engine.Resolution.Y - 120.0f );
      fHealthBar.Position = anchor;
      fHealthBar.Origin = new Vector2( 0.0f, extents.Y );
      fHealthBar.Depth = 0.28f;
 
      fHealth = new TextureSprite( "Sprites/Pixel" );
      fHealth.Type = Sprite.Types.HUD;
      extents = fHealth.ScaledExtents();
      // The fill pixel is inset 2 px right and 2 px up inside its frame; Update gives it its real
      // size through Scale.
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ) + 2.0f, Engine.Resolution.Y - 120.0f - 2.0f );
      fHealth.Position = anchor;
      fHealth.Origin = new Vector2( 0.0f, extents.Y );
      fHealth.Depth = 0.27f;
 
      fHealthIcon = new TextureSprite( "Sprites/HealthIcon" );
      fHealthIcon.Type = Sprite.Types.HUD;
      extents = fHealthIcon.ScaledExtents();
      // With a top-left origin, the icon hangs 5 px below the bottom of the bar.
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ), Engine.Resolution.Y - 120.0f + 5.0f );
      fHealthIcon.Position = anchor;
      fHealthIcon.Origin = new Vector2( 0.0f, 0.0f );
      fHealthIcon.Depth = 0.27f;

      // Heat
      fHeatBar = new TextureSprite( "Sprites/Heatbar" );
      fHeatBar.Type = Sprite.Types.HUD;
      extents = fHeatBar.ScaledExtents();
      // The heat column is 50 px right of the health column and the bomb column 100 px; these
      // offsets are not scaled by width.
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ) + 50.0f, Engine.Resolution.Y - 120.0f );
      fHeatBar.Position = anchor;
      fHeatBar.Origin = new Vector2( 0.0f, extents.Y );
      fHeatBar.Depth = 0.28f;
 
      fHeat = new TextureSprite( "Sprites/Pixel" );
      fHeat.Type = Sprite.Types.HUD;
      extents = fHeat.ScaledExtents();
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ) + 50.0f + 2.0f, Engine.Resolution.Y - 120.0f - 2.0f );
      fHeat.Position = anchor;
      fHeat.Origin = new Vector2( 0.0f, extents.Y );
      fHeat.Depth = 0.27f;
 
      fHeatIcon = new TextureSprite( "Sprites/GunIcon" );
      fHeatIcon.Type = Sprite.Types.HUD;
      extents = fHeatIcon.ScaledExtents();
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ) + 50.0f, Engine.Resolution.Y - 120.0f + 5.0f );
      fHeatIcon.Position = anchor;
      fHeatIcon.Origin = new Vector2( 0.0f, 0.0f );
      fHeatIcon.Depth = 0.27f;

      // Bomb
      fBombBar = new TextureSprite( "Sprites/Heatbar" );
      fBombBar.Type = Sprite.Types.HUD;
      extents = fBombBar.ScaledExtents();
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ) + 100.0f, Engine.Resolution.Y - 120.0f );
      fBombBar.Position = anchor;
      fBombBar.Origin = new Vector2( 0.0f, extents.Y );
      fBombBar.Depth = 0.28f;
 
      fBomb = new TextureSprite( "Sprites/Pixel" );
      fBomb.Type = Sprite.Types.HUD;
      extents = fBomb.ScaledExtents();
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ) + 100.0f + 2.0f, Engine.Resolution.Y - 120.0f - 2.0f );
      fBomb.Position = anchor;
      fBomb.Origin = new Vector2( 0.0f, extents.Y );
      fBomb.Depth = 0.27f;
 
      fBombIcon = new TextureSprite( "Sprites/BombIcon" );
      fBombIcon.Type = Sprite.Types.HUD;
      extents = fBombIcon.ScaledExtents();
      anchor = new Vector2( 100.0f * ( Engine.Resolution.X / 1920.0f ) + 100.0f, Engine.Resolution.Y - 120.0f + 5.0f );
      fBombIcon.Position = anchor;
      fBombIcon.Origin = new Vector2( 0.0f, 0.0f );
      fBombIcon.Depth = 0.27f;

      fClouds = new TextureSprite( "Overlays/Clouds" );
      fClouds.Type = Sprite.Types.HUD;
      fClouds.Position = new Vector2( 0.0f, 0.0f );
      extents = fClouds.Extents();
      // Stretches the unscaled texture over the whole screen; a 640x360 texture on a 1280x720
      // screen gets scale (2, 2).
      fClouds.Scale = new Vector2( Engine.Resolution.X / extents.X, Engine.Resolution.Y / extents.Y );
      fClouds.Depth = 0.55f;

      // Higher difficulty shortens the spawn intervals: difficulty 0 gives 600 and 300, difficulty
      // 1 gives 424 and 212, difficulty 3 gives 300 and 150.
      fGroundRate = (int)( 600.0 / Math.Sqrt(fDifficulty+1) );
      fGroundTimer = 0;
      fAirRate = (int)( 300.0 / Math.Sqrt(fDifficulty+1) );
      fAirTimer = 0;

      // Seeding the last types as AntiAir and Me262 keeps those two out of the first ground and
      // air rolls.
      fLastGround = "AntiAir";
      fLastGroundPattern = Objective.Patterns.Static;
      fLastAir = "Me262";
      fLastAirPattern = Objective.Patterns.Static;

      fAsyncDelegate = new AsyncDelegate( spawnDelegate );

      fSelection = Selection.NONE;
    }

    /// <summary>
    /// Creates the player and this mission's 16 tiles and sets the play box; fMission % 9 picks one
    /// of nine 1920-wide columns, so mission 10 gets X 1920.
    /// </summary>
    public virtual void Initialize()
    {
      fPlayer = new Player();

      // Load tiles
      for( int i = 0; i < 16; ++i )
      {
        fTiles.Add( new Tile( fMission, i ) );
      }

      fBoundingPoint = new Vector2( 1920.0f * ( fMission % 9 ), 8100.0f );
      fBoundingSize = new Vector2( 1920.0f, 16200.0f );
    }

    public virtual void Start()
    {
      Engine.InputManager.MouseSprite.Position = new Vector2( 0.5f * Engine.Resolution.X, 0.5f * Engine.Resolution.Y );

      // The high score is kept per mission, so fMission indexes the stored arcade table.
      HighScore = Engine.Settings.ArcadeHighScores[fMission];
      fHighScoreSprite.Text = HighScore.ToString();
      fHighScoreSprite.Center();

      fScore = 0;
      fScoreSprite.Text = fScore.ToString();
      fScoreSprite.Center();

      // Camera
      Engine.Camera.Position = new Vector2( 1920.0f * ( fMission % 9 ), 16200.0f );
      Engine.Camera.Rotation = 0.0f;

      // Player
      fPlayer.Plane.Position = Engine.Camera.Position;
      fPlayer.Plane.Rotation = Engine.Camera.Rotation;
      fPlayer.Health = fPlayer.HealthMax;

      // Entities
      fEnemies.Clear();
      fKills.Clear();
      fKillCounters.Clear();
      // AdvancedPlay builds its target one difficulty level lower than the play difficulty.
      Enemy target = new Target( this is AdvancedPlay ? fDifficulty-1 : fDifficulty, fMission % 9 );
      // X is the column origin plus up to ±0.4 screen widths (NextDouble 0.25 gives +0.2 widths);
      // Y is a whole 1 to 4 screen heights.
      target.Sprite.Position = new Vector2( 1920.0f * ( fMission % 9 ) + ( 0.4f - 0.8f * (float)Engine.Random.NextDouble() ) * Engine.Resolution.X, ( 1.0f + Engine.Random.Next( 4 ) ) * Engine.Resolution.Y );
      // A whole-degree angle in radians, from 0 up to 359 degrees; Next(360) returning 90 gives
      // π/2.
      target.Sprite.Rotation = (float)Math.PI * ( Engine.Random.Next( 360 ) / 180.0f );
      fEnemies.Add( target );

      fTargetX = target.Sprite.Position.X;

      // Spawner timer
      fGroundRate = (int)( 600.0 / Math.Sqrt(fDifficulty+1) );
      fGroundTimer = 0;
      fAirRate = (int)( 300.0 / Math.Sqrt(fDifficulty+1) );
      fAirTimer = 0;

      fLastGround = "AntiAir";
      fLastGroundPattern = Objective.Patterns.Static;
      fLastAir = "Me262";
      fLastAirPattern = Objective.Patterns.Static;

      fSelection = Selection.FIRST;
      fSuccess = false;
    }
    
    public virtual Selection Update( GameTime aGameTime )
    {
      // Half the screen diagonal, used as the radius for the plane's on-screen test; 1920x1080
      // gives about 1101.4.
      float length = ( 0.5f * Engine.Resolution.Length() );

      // These shared static flags are cleared before any entity updates this step, so whatever
      // sets them during the step sees them false first.
      Enemy.sfxPlayed = ExplodingProjectile.sfxPlayed = Player.sfxPlayed = false;

      int i, j, k;
      float healthFraction, heatFraction, bombFraction;
      Enemy enemy;
      Bomb bomb;
      Projectile bullet;

      switch( fSelection )
      {
      case Selection.FIRST:
        // If paused
        if( Engine.InputManager[InputManager.Inputs.Key_Esc].Clicked || 
            Engine.InputManager[InputManager.Inputs.Pad_Start].Clicked ||
            Guide.IsVisible )
        {
          Engine.InputManager.MouseSprite.Visible = true;
          fSelection = Selection.PAUSED;
        }

        // Auto scroll camera
        if( !fPlayer.AutoPilot )
          Engine.Camera.Position = new Vector2( Engine.Camera.Position.X, Engine.Camera.Position.Y - 1.0f );

        // Update all tiles
        for( i = 0; i < fTiles.Count; ++i )
          fTiles[i].Update( aGameTime );
        
        // Update player
        fPlayer.Update( aGameTime );

        // Spawn
        spawn();

        // Update all enemies; the spawner adds to the list from its own thread
        lock( fEnemies )
        for( i = fEnemies.Count - 1; i >= 0; --i )
        {
          // Update enemy
          enemy = fEnemies[i];
          enemy.Update( aGameTime, fPlayer.Plane );

          // Killable checks
          if( enemy.Health > 0 && enemy.Sprite.Visible )
          {
            // Hitting enemy with bomb if on ground
            if( enemy.Ground )
            {
              // A bomb only damages during timer ticks 1 to 10, and it is not removed on a hit, so
              // one blast can reach several ground enemies.
              for( j = fPlayer.Bombs.Count - 1; j >= 0; --j )
              {
                bomb = fPlayer.Bombs[j];
                if( bomb.Timer >= 1 && bomb.Timer <= 10 )
                {
                  // Killed
                  if( enemy.Hit( bomb ) && enemy.Health <= 0 )
                  {
                    fScore += enemy.Points;
                    if( fScore > HighScore )
                      HighScore = fScore;

                    // The search leaves k equal to fKills.Count when the type is new; killing
                    // Tank, Tank, Bf109 gives fKills [Tank, Bf109] and counts [2, 1].
                    for( k = 0; k < fKills.Count; ++k )
                      if( fKills[k].GetType() == enemy.GetType() )
                      {
                        fKillCounters[k]++;
                        break;
                      }
                    if( k == fKills.Count )
                    {
                      fKills.Add( enemy );
                      fKillCounters.Add( 1 );
                    }

                    // Check if target
                    if( enemy is Target )
                    {
                      // AdvancedPlay hands control to the autopilot as soon as the target dies,
                      // which starts the end-of-stage checks below.
                      if( this is AdvancedPlay )
                        fPlayer.AutoPilot = true;
                      // A bomb kill on the target only counts as success if the player is still
                      // alive.
                      if( fPlayer.Health > 0 )
                        fSuccess = true;
                    }
                  }
                }
              }
            }
            else
            {
              // Player's bullets
              for( j = fPlayer.Bullets.Count - 1; j >= 0; --j )
              {
                bullet = fPlayer.Bullets[j];
                // The first bullet that hits is removed and the loop breaks, so an enemy takes at
                // most one player bullet per step, kill or not.
                if( enemy.Hit( bullet ) )
                {
                  // Killed
                  if( enemy.Health <= 0 )
                  {
                    fScore += enemy.Points;
                    if( fScore > HighScore )
                      HighScore = fScore;

                    for( k = 0; k < fKills.Count; ++k )
                      if( fKills[k].GetType() == enemy.GetType() )
                      {
                        fKillCounters[k]++;
                        break;
                      }
                    if( k == fKills.Count )
                    {
                      fKills.Add( enemy );
                      fKillCounters.Add( 1 );
                    }

                    // Check if target
                    if( enemy is Target )
                    {
                      if( this is AdvancedPlay )
                        fPlayer.AutoPilot = true;
                      if( fPlayer.Health > 0 )
                        fSuccess = true;
                    }
                  }

                  // Bullet is destroyed
                  fPlayer.Bullets.RemoveAt( j );
                  break;
                }
              }
            }
          }

          // Enemy bullets
          for( j = enemy.Bullets.Count - 1; j >= 0; --j )
          {
            bullet = enemy.Bullets[j];
            if( bullet is Flak )
            {
              Flak flak = (Flak)bullet;
              // Flak only hurts during timer ticks 1 to 10; other projectiles hurt at any time.
              if( flak.Timer >= 1 && flak.Timer <= 10 )
              {
                // Player hit
                if( fPlayer.Hit( bullet ) )
                  enemy.Bullets.RemoveAt(j);
              }
            }
            else
            { 
              // Player hit
              if( fPlayer.Hit( bullet ) )
                enemy.Bullets.RemoveAt(j);
            }
          }

          // Remove if enemy is dead
          if( enemy.Health <= 0 && !enemy.Sprite.Visible && enemy.Bullets.Count == 0 )
            fEnemies.RemoveAt(i);
        }

        // Update
        fClouds.Update( aGameTime );

        // Update HUD
        fHighScoreSprite.Text = HighScore.ToString();
        fHighScoreSprite.Center();
        fScoreSprite.Text = fScore.ToString();
        fScoreSprite.Center();

        // Health shifts the fill from red to green and sets its height; at 25% the color is (0.75,
        // 0.25, 0) and the Y scale is 40.
        healthFraction = (float)fPlayer.Health / (float)fPlayer.HealthMax;
        fHealth.Color = new Color( 1.0f - healthFraction, healthFraction, 0.0f, 0.5f );
        fHealth.Scale = new Vector2( 32.0f, 160.0f * healthFraction );

        // Heat is measured against 360; heat 180 gives a half-height fill colored (1, 0.5, 0).
        heatFraction = (float)fPlayer.Heat / 360.0f;
        fHeat.Color = new Color( 1.0f, 1.0f - heatFraction, 0.0f, 0.5f );
        fHeat.Scale = new Vector2( 32.0f, 160.0f * heatFraction );

        // While BombHeat is nonzero, the bar shows it out of 120; otherwise it shows BombCoolDown
        // out of 300.
        bombFraction = fPlayer.BombHeat != 0 ? (float)fPlayer.BombHeat / 120.0f : (float)fPlayer.BombCoolDown / 300.0f;
        fBomb.Color = new Color( 1.0f, 1.0f - bombFraction, 0.0f, 0.5f );
        fBomb.Scale = new Vector2( 32.0f, 160.0f * bombFraction );

        // End of stage checks
        if( !fPlayer.AutoPilot )
        {
          // Health is 0
          if( fPlayer.Health <= 0 )
          {
            Engine.InputManager.Vibrate( 300, 0.5f );

            fPlayer.AutoPilot = true;
            fSuccess = false;
          }
          // Out of bounding
          else if( !Sprite.BoxToSphereIntersect( fBoundingPoint, fBoundingSize, Engine.Camera.Position, 0.0f ) )
          {
            fPlayer.AutoPilot = true;
          }
        }
        else
        {
          // Player is too low
          if( fPlayer.Plane.Scale.X < 0.0f || fPlayer.Plane.Scale.Y < 0.0f || !fPlayer.Plane.Intersect( Engine.Camera.Position, length ) )
          {
            if( fPlayer.Plane.Scale.X < 0.0f || fPlayer.Plane.Scale.Y < 0.0f )
              Engine.InputManager.Vibrate( 30, 1.0f );

            if( fSuccess )
            {
              Engine.InputManager.MouseSprite.Visible = true;
              fGameWin.Start( fKills, fKillCounters );
              fSelection = Selection.WIN;
            }
            else
            {
              Engine.InputManager.MouseSprite.Visible = true;
              fGameLose.Start( fKills, fKillCounters );
              fSelection = Selection.LOSE;
            }
          }
        }

        break;

      case Selection.PAUSED:
        {
          // Other return values keep the game paused; Quit leaves the mouse cursor visible.
          int select = fGameMenu.Update( aGameTime );
          switch( select )
          {
          // Resume
          case 0:
            Engine.InputManager.MouseSprite.Visible = false;
            fSelection = Selection.FIRST;
            break;
          // Quit
          case 1:
            fSelection = Selection.QUIT;
            break;
          }
        }
        break;

      case Selection.LOSE:
        {
          // Return 0 means replay and hides the cursor, 1 means quit; anything else keeps the lose
          // menu up.
          int select = fGameLose.Update( aGameTime );
          switch( select )
          {
          // Replay
          case 0:
            fSelection = Selection.REPLAY;
            Engine.InputManager.MouseSprite.Visible = false;
            break;
          // Quit
          case 1:
            fSelection = Selection.QUIT;
            break;
          }
        }
        break;

      case Selection.WIN:
        // Return 0 means continue to the next level, 1 means QUIT2; anything else keeps the win
        // menu up.
        switch( fGameWin.Update( aGameTime ) )
        {
        // Continue
        case 0:
          fSelection = Selection.CONTINUE;
          Engine.InputManager.MouseSprite.Visible = false;
          break;
        // Quit
        case 1:
          fSelection = Selection.QUIT2;
          break;
        }
        break;
      }

      // REPLAY, QUIT, QUIT2 and CONTINUE have no case above, so later calls keep returning them
      // until the caller acts or calls Start.
      return fSelection;
    }

    public virtual void Draw( GameTime aGameTime )
    {
      int i;

      fPlayer.Draw( aGameTime );

      fBox.Draw( aGameTime );
      fHighScoreSprite.Draw( aGameTime );
      fScoreSprite.Draw( aGameTime );

      fHealthBar.Draw( aGameTime );
      fHealth.Draw( aGameTime );
      fHealthIcon.Draw( aGameTime );

      fHeatBar.Draw( aGameTime );
      fHeat.Draw( aGameTime );
      fHeatIcon.Draw( aGameTime );

      fBombBar.Draw( aGameTime );
      fBomb.Draw( aGameTime );
      fBombIcon.Draw( aGameTime );

      for( i = 0; i < fTiles.Count; ++i )
        fTiles[i].Draw( aGameTime );

      // Locked like Update, since spawnDelegate adds to this list under the same lock.
      lock( fEnemies )
      for( i = 0; i < fEnemies.Count; ++i )
        fEnemies[i].Draw( aGameTime );

      fClouds.Draw( aGameTime );

      // The menu for the current state is drawn last, over the running scene.
      switch( fSelection )
      {
      case Selection.PAUSED:
        fGameMenu.Draw( aGameTime );
        break;

      case Selection.LOSE:
        fGameLose.Draw( aGameTime );
        break;

      case Selection.WIN:
        fGameWin.Draw( aGameTime );
        break;
      }
    }

    private void spawn()
    {
      // Spawning runs through the async manager, so spawnDelegate's timers and list edits happen
      // on its schedule, not inline; it takes the lock on fEnemies to add.
      Engine.AsyncManager.Add( fAsyncDelegate );
    }

    /// <summary>
    /// Called through the async manager; each run advances both spawn timers once, and when one
    /// fires it rolls a weighted table for that layer.
    /// </summary>
    private void spawnDelegate()
    {
      // Ground stuffs
      fGroundTimer++;
      if( fGroundTimer >= fGroundRate )
      {
        fGroundTimer = 0;

        // Ground Enemies
        int prob1 = fLastGround != "Bunker"  ?  64 / (fDifficulty+1) : 0;
        int prob2 = ( ( fLastGround != "Bunker" )  ?  16 : 0 ) + prob1;
        int prob3 = ( ( fLastGround != "Bunker" )  ?  4*(fDifficulty+1) : 0 ) + prob2;
        int prob4 = ( ( fLastGround != "Tank"    )  ?  32 / (fDifficulty+1) : 0 ) + prob3;
        int prob5 = ( ( fLastGround != "Tank"    )  ?  8 : 0 ) + prob4;
        int prob6 = ( ( fLastGround != "Tank"    )  ?  2*(fDifficulty+1) : 0 ) + prob5;
        int prob7 = ( ( fLastGround != "AntiAir" )  ?  16 / (fDifficulty+1) : 0 ) + prob6;
        int prob8 = ( ( fLastGround != "AntiAir" )  ?  4 : 0 ) + prob7;
        int prob9 = ( ( fLastGround != "AntiAir" )  ?  fDifficulty+1 : 0 ) + prob8;
        // Next returns a value from 0 up to prob9 − 1; the last type's cut points equal the
        // previous total, so its branches cannot be reached.
        int prob = Engine.Random.Next( prob9 );
        if( prob < prob1 )
          spawnBunker( 1 );
        else if( prob < prob2 )
          spawnBunker( 2 );
        else if( prob < prob3 )
          spawnBunker( 3 );
        else if( prob < prob4 )
          spawnTank( 1 );
        else if( prob < prob5 )
          spawnTank( 2 );
        else if( prob < prob6 )
          spawnTank( 3 );
        else if( prob < prob7 )
          spawnAntiAir( 1 );
        else if( prob < prob8 )
          spawnAntiAir( 2 );
        else
          spawnAntiAir( 3 );
      }

      // Air stuffs
      fAirTimer++;
      if( fAirTimer >= fAirRate )
      {
        fAirTimer = 0;
        
        // Spawn air enemy
        int prob1  = ( ( fLastAir != "Bf109" )  ?  128 / ( fDifficulty+1 ) : 0 );
        int prob2  = ( ( fLastAir != "Bf109" )  ?   32 : 0 )
                   +                            prob1;
        int prob3  = ( ( fLastAir != "Bf109" )  ?    8 * ( fDifficulty+1 ) : 0 )  
                   +                            prob2;
        int prob4  = ( ( fLastAir != "Bf110" )  ?   32 / ( fDifficulty+1 ) : 0 )  
                   +                            prob3;
        int prob5  = ( ( fLastAir != "Bf110" )  ?    8 : 0 )  
                   +                            prob4;
        int prob6  = ( ( fLastAir != "Bf110" )  ?    2 * ( fDifficulty+1 ) : 0 )  
                   +                            prob5;
        int prob7  = ( ( fLastAir != "Fw190" )  ?   64 / ( fDifficulty+1 ) : 0 )  
                   +                            prob6;
        int prob8  = ( ( fLastAir != "Fw190" )  ?   16 : 0 )  
                   +                            prob7;
        int prob9  = ( ( fLastAir != "Fw190" )  ?    4 * ( fDifficulty+1 ) : 0 )  
                   +                            prob8;
        int prob10 = ( ( fLastAir != "Ju88"  )  ?   32 / ( fDifficulty+1 ) : 0 )  
                   +                            prob9;
        int prob11 = ( ( fLastAir != "Ju88"  )  ?    8 : 0 )  
                   +                            prob10;
        int prob12 = ( ( fLastAir != "Ju88"  )  ?    2 * ( fDifficulty+1 ) : 0 )  
                   +                            prob11;
        int prob13 = ( ( fLastAir != "Me163" )  ?   16 / ( fDifficulty+1 ) : 0 )  
                   +                            prob12;
        int prob14 = ( ( fLastAir != "Me163" )  ?    4 : 0 )  
                   +                            prob13;
        int prob15 = ( ( fLastAir != "Me163" )  ?        fDifficulty+1 : 0 )  
                   +                            prob14;
        int prob16 = ( ( fLastAir != "Me262" )  ?   16 / ( fDifficulty+1 ) : 0 )  
                   +                            prob15;
        int prob17 = ( ( fLastAir != "Me262" )  ?    4 : 0 )  
                   +                            prob16;
        int prob18 = ( ( fLastAir != "Me262" )  ?        fDifficulty+1 : 0 )  
                   +                            prob17;
        int prob = Engine.Random.Next(prob18);
        if( prob < prob1 )
          spawnAircraft( "Bf109", 1 );
        else if( prob < prob2 )
          spawnAircraft( "Bf109", 2 );
        else if( prob < prob3 )
          spawnAircraft( "Bf109", 3 );
        else if( prob < prob4 )
          spawnAircraft( "Bf110", 1 );
        else if( prob < prob5 )
          spawnAircraft( "Bf110", 2 );
        else if( prob < prob6 )
          spawnAircraft( "Bf110", 3 );
        else if( prob < prob7 )
          spawnAircraft( "Fw190", 1 );
        else if( prob < prob8 )
          spawnAircraft( "Fw190", 2 );
        else if( prob < prob9 )
          spawnAircraft( "Fw190", 3 );
        else if( prob < prob10 )
          spawnAircraft( "Ju88", 1 );
        else if( prob < prob11 )
          spawnAircraft( "Ju88", 2 );
        else if( prob < prob12 )
          spawnAircraft( "Ju88", 3 );
        else if( prob < prob13 )
          spawnAircraft( "Me163", 1 );
        else if( prob < prob14 )
          spawnAircraft( "Me163", 2 );
        else if( prob < prob15 )
          spawnAircraft( "Me163", 3 );
        else if( prob < prob16 )
          spawnAircraft( "Me262", 1 );
        else if( prob < prob17 )
          spawnAircraft( "Me262", 2 );
        else
          spawnAircraft( "Me262", 3 );
      }
    }

    #region Spawn

    /// <summary>
    /// Places one to three bunkers a screen ahead of the camera with a shared random facing;
    /// pattern stays Static.
    /// </summary>
    private void spawnBunker( int aCount )
    {
      // Position
      Vector2 position = new Vector2( ( 0.4f - 0.8f * (float)Engine.Random.NextDouble() ) * Engine.Resolution.X, -1.0f * Engine.Resolution.Y );
      Objective.Patterns pattern = Objective.Patterns.Static;

      // Create and push bunker to list, relative to camera and plane dir
      Enemy enemy;
      float rotation = (float)Math.PI * ( Engine.Random.Next( 360 ) / 180.0f );
      float addRotation;
      float cos = (float)Math.Cos( Engine.Camera.Rotation );
      float sin = (float)Math.Sin( Engine.Camera.Rotation );
      float px, py;

      for( int i = 0; i < aCount; ++i )
      {
        enemy = new Bunker( fMission );
        enemy.Pattern = pattern;
        // Turns the offset by the camera rotation before adding it, so "ahead" follows the camera.
        enemy.Sprite.Position = Engine.Camera.Position + new Vector2( cos * position.X - sin * position.Y, sin * position.X + cos * position.Y );
        // Units 1 and 2 are placed 80 units from the first, at the facing ±30 degrees (0.5235988
        // rad); unit 3 would land on unit 2's spot.
        if( i != 0 )
        {
          addRotation = rotation + ( ( i == 1 ) ? 0.5235988f : -0.5235988f );
          px = (float)Math.Cos( addRotation );
          py = (float)Math.Sin( addRotation );
          enemy.Sprite.Position += new Vector2( 80.0f * py, 80.0f * px );
        }
        enemy.Sprite.Rotation = rotation;

        // Units outside the play box are dropped, but the type is still recorded as last.
        if( enemy.Sprite.Intersect( fBoundingPoint, fBoundingSize ) )
          lock( fEnemies ) fEnemies.Add( enemy );
      }

      fLastGround = "Bunker";
      fLastGroundPattern = pattern;
    }

    private void spawnTank( int aCount )
    {
      // Position
      Vector2 position = new Vector2( ( 0.4f - 0.8f * (float)Engine.Random.NextDouble() ) * Engine.Resolution.X, -1.0f * Engine.Resolution.Y );
      Objective.Patterns pattern = Objective.Patterns.Static;

      // Create and push tank to list, relative to camera and plane dir
      Enemy enemy;
      float rotation = (float)Math.PI * ( Engine.Random.Next( 360 ) / 180.0f );
      float addRotation;
      float cos = (float)Math.Cos( Engine.Camera.Rotation );
      float sin = (float)Math.Sin( Engine.Camera.Rotation );
      float px, py;

      // Roll for pattern type
      int prob1 = ( ( fLastGroundPattern != Objective.Patterns.CircleCCW ) ? 35 : 0 );
      int prob2 = ( ( fLastGroundPattern != Objective.Patterns.CircleCW ) ? 35 : 0 ) + prob1;
      int prob3 = ( ( fLastGroundPattern != Objective.Patterns.OvalCCW ) ? 10 : 0 ) + prob2;
      int prob4 = ( ( fLastGroundPattern != Objective.Patterns.OvalCW ) ? 10 : 0 ) + prob3;
      int prob5 = ( ( fLastGroundPattern != Objective.Patterns.Static ) ? 20 : 0 ) + prob4;
      int prob = Engine.Random.Next( prob5 );
      if( prob < prob1 )
        pattern = Objective.Patterns.CircleCCW;
      else if( prob < prob2 )
        pattern = Objective.Patterns.CircleCW;
      else if( prob < prob3 )
        pattern = Objective.Patterns.OvalCCW;
      else if( prob < prob4 )
        pattern = Objective.Patterns.OvalCW;
      else
        pattern = Objective.Patterns.Static;

      for( int i = 0; i < aCount; ++i )
      {
        enemy = new Tank( fMission );
        enemy.Pattern = pattern;
        enemy.Sprite.Position = Engine.Camera.Position + new Vector2( cos * position.X - sin * position.Y, sin * position.X + cos * position.Y );
        if( i != 0 )
        {
          addRotation = rotation + ( ( i == 1 ) ? 0.5235988f : -0.5235988f );
          px = (float)Math.Cos( addRotation );
          py = (float)Math.Sin( addRotation );
          enemy.Sprite.Position += new Vector2( 80.0f * py, 80.0f * px );
        }
        enemy.Sprite.Rotation = rotation;

        if( enemy.Sprite.Intersect( fBoundingPoint, fBoundingSize ) )
          lock( fEnemies ) fEnemies.Add( enemy );
      }

      fLastGround = "Tank";
      fLastGroundPattern = pattern;
    }

    private void spawnAntiAir( int aCount )
    {
      // Position
      Vector2 position = new Vector2( ( 0.4f - 0.8f * (float)Engine.Random.NextDouble() ) * Engine.Resolution.X, -1.0f * Engine.Resolution.Y );
      Objective.Patterns pattern = Objective.Patterns.Static;

      // Create and push AntiAir to list, relative to camera and plane dir
      Enemy enemy;
      // Faces the camera rotation plus a whole angle from −225 to −136 degrees, unlike the fully
      // random facing of bunkers and tanks.
      float rotation = Engine.Camera.Rotation + (float)Math.PI * ( Engine.Random.Next( 90 ) - 225 ) / 180.0f;
      float addRotation;
      float cos = (float)Math.Cos( Engine.Camera.Rotation );
      float sin = (float)Math.Sin( Engine.Camera.Rotation );
      float px, py;

      for( int i = 0; i < aCount; ++i )
      {
        enemy = new AntiAir( fMission );
        enemy.Pattern = pattern;
        enemy.Sprite.Position = Engine.Camera.Position + new Vector2( cos * position.X - sin * position.Y, sin * position.X + cos * position.Y );
        if( i != 0 )
        {
          addRotation = rotation + ( ( i == 1 ) ? 0.5235988f : -0.5235988f );
          px = (float)Math.Cos( addRotation );
          py = (float)Math.Sin( addRotation );
          enemy.Sprite.Position += new Vector2( 80.0f * py, 80.0f * px );
        }
        enemy.Sprite.Rotation = rotation;

        if( enemy.Sprite.Intersect( fBoundingPoint, fBoundingSize ) )
          lock( fEnemies ) fEnemies.Add( enemy );
      }

      fLastGround = "AntiAir";
      fLastGroundPattern = pattern;
    }

    /// <summary>
    /// Like the ground spawners, but air units are never checked against the play box and
    /// formations are spaced 120 units apart.
    /// </summary>
    private void spawnAircraft( string aType, int aCount )
    {
      // Position
      Vector2 position = new Vector2( ( 0.4f - 0.8f * (float)Engine.Random.NextDouble() ) * Engine.Resolution.X, -1.0f * Engine.Resolution.Y );
      Objective.Patterns pattern = Objective.Patterns.Static;

      // Create and push aircraft to list, relative to camera and plane dir
      Enemy enemy;
      float rotation = (float)Math.PI * ( Engine.Random.Next( 360 ) / 180.0f );
      float addRotation;
      float cos = (float)Math.Cos( Engine.Camera.Rotation );
      float sin = (float)Math.Sin( Engine.Camera.Rotation );
      float px, py;

      // Roll for pattern type
      int prob1 = ( ( fLastAirPattern != Objective.Patterns.CircleCCW ) ? 15 : 0 );
      int prob2 = ( ( fLastAirPattern != Objective.Patterns.CircleCW ) ? 15 : 0 ) + prob1;
      int prob3 = ( ( fLastAirPattern != Objective.Patterns.OvalCCW ) ? 10 : 0 ) + prob2;
      int prob4 = ( ( fLastAirPattern != Objective.Patterns.OvalCW ) ? 10 : 0 ) + prob3;
      int prob5 = ( ( fLastAirPattern != Objective.Patterns.Chasing ) ? 50 : 0 ) + prob4;
      int prob = Engine.Random.Next( prob5 );
      if( prob < prob1 )
        pattern = Objective.Patterns.CircleCCW;
      else if( prob < prob2 )
        pattern = Objective.Patterns.CircleCW;
      else if( prob < prob3 )
        pattern = Objective.Patterns.OvalCCW;
      else if( prob < prob4 )
        pattern = Objective.Patterns.OvalCW;
      else
      {
        // Special case for chase
        float chaseRotation = rotation + (float)Math.PI * ( Engine.Random.Next( 360 ) / 180.0f );
        float chaseCos = (float)Math.Cos( chaseRotation ), chaseSin = (float)Math.Sin( chaseRotation );
        position = new Vector2( Engine.Resolution.Y * chaseSin, Engine.Resolution.Y * chaseCos );
        pattern = Objective.Patterns.Chasing;
      }

      for( int i = 0; i < aCount; ++i )
      {
        // Any name not matched here makes an Me262.
        if( aType == "Bf109" )
          enemy = new Bf109( fMission );
        else if( aType == "Bf110" )
          enemy = new Bf110( fMission );
        else if( aType == "Fw190" )
          enemy = new Fw190( fMission );
        else if( aType == "Ju88" )
          enemy = new Ju88( fMission );
        else if( aType == "Me163" )
          enemy = new Me163( fMission );
        else
          enemy = new Me262( fMission );
        enemy.Pattern = pattern;
        enemy.Sprite.Position = Engine.Camera.Position + new Vector2( cos * position.X - sin * position.Y, sin * position.X + cos * position.Y );
        if( i != 0 )
        {
          addRotation = rotation + ( ( i == 1 ) ? 0.5235988f : -0.5235988f );
          px = (float)Math.Cos( addRotation );
          py = (float)Math.Sin( addRotation );
          enemy.Sprite.Position += new Vector2( 120.0f * py, 120.0f * px );
        }
        enemy.Sprite.Rotation = rotation;
        lock( fEnemies ) fEnemies.Add( enemy );
      }

      fLastAir = aType;
      fLastAirPattern = pattern;
    }
    #endregion

    #region Getters and Setters
    /// <summary>
    /// Seeded in Start from the stored table and raised in Update whenever the score passes it.
    /// </summary>
    public int HighScore
    {
      get { return fHighScore; }
      set { fHighScore = value; }
    }
    #endregion
  }
}
