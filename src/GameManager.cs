using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages the overall game state and coordinates between different systems.
/// Acts as the central hub for game logic and player interactions.
/// </summary>
public class GameManager : MonoBehaviour
{
    // Core game constants
    private const int GRID_SIZE = 6;
    /// <summary>
    /// An unblocked beam is drawn this many tiles past the first tile off the board.
    /// </summary>
    private const int INF = 3;

    // Particle system prefabs for beam effects
    public GameObject theShortParticleSystemPrefab;
    public GameObject theLongParticleSystemPrefab;
    public Material p1ParticleMat;
    public Material p2ParticleMat;

    public GameObject tilePrefab;
    public GameObject shipPrefab;
    public GameObject beamPrefab;

    /// <summary>
    /// One clip from BeamSfx is picked at random per beam; the array must hold at least one clip or
    /// Random.Range(0, 0) returns 0 and indexing fails.
    /// </summary>
    public AudioClip[] BeamSfx;
    public AudioClip BeamAmp1Sfx;
    public AudioClip BeamAmp2Sfx;
    public AudioClip BeamImpEnemyFlatPushSfx;
    public AudioClip BeamImpEnemyFlatDamageSfx;
    public AudioClip[] BeamImpEnemySideSfx;
    public AudioClip BeamImpAllyFlatSfx;

    public AudioClip FailureSfx;
    public AudioClip MenuSelectSfx;
    public AudioClip ShipCollideSfx;
    public AudioClip ShipDisableSfx;
    public AudioClip ShipDmgEdgeSfx;
    public AudioClip ShipMoveHeadSfx;
    public AudioClip ShipMoveLoopSfx;
    public AudioClip ShipMoveTailSfx;
    public AudioClip VictorySfx;
    public AudioClip RotateSfx;

    public AnimationCurve moveCurve;
    public AnimationCurve moveConstCurve;
    public AnimationCurve moveStartCurve;
    public AnimationCurve moveEndCurve;
    public AnimationCurve moveOneSpaceCurve;
    public AnimationCurve thereAndBackCurve; // Used for enemy collision effects
    public float thereAndBackTime;
    /// <summary>
    /// Fraction of thereAndBackTime to wait before the collision sound and damage, so they land
    /// near the bump's peak. Example: 0.4 s time and 0.5 fraction wait 0.2 s.
    /// </summary>
    public float thereAndBackTimeFraction;
    public float moveOverlapStartSfxAmount; // How much of the move SFX to play during acceleration
    public float moveOverlapEndSfxAmount;   // How much of the move SFX to play during deceleration
    public float fireStepDelay; // Delay between beam segments
    /// <summary>
    /// When zero, the second beam starts the same frame and no second fire sound is played.
    /// </summary>
    public float staggerFireTime; // Delay between left and right beams

    public bool allowDiagonals;
    public int rotateCost;
    public int fireCost;
    public int moveCost;

    public int StartingActions = 1;
    /// <summary>
    /// Added to Player 1's first-turn actions only, so the opening player starts with
    /// StartingActions + Player1Handicap (1 + -1 = 0 by default).
    /// </summary>
    public int Player1Handicap = -1;
    public Color p1Color;
    public Color p2Color;
    public Color p1BackColor;
    public Color p2BackColor;
    public Material p1BeamMat;
    public Material p2BeamMat;
    public Material p1ShipMat;
    public Material p2ShipMat;
    public Material p1PlasmaMat;
    public Material p2PlasmaMat;

    public float beamWidth;
    public float beamWidthIncrease; // Extra width for each amplifier

    public UILabel actionsLabel;
    public UILabel playerTurnLabel;
    public Follow orbitCam;
    public Camera orbitCamera;
    public UISprite sideBackgroundSprite;
    public GameObject shipControlsGroup;
    public Actions actionsManager;
    public WinnerManager winnerManager;
    public PlayerTurn turnManager;
    public GameObject endTurnButton;

    // Game state
    private Tile[,] grid;
    private Player player1;
    private Player player2;
    private AudioSource moveSoundSource;
    public Ship selected;
    private Player currentPlayer;
    private bool disableInput;
    /// <summary>
    /// FireShip sets this to 2 and each FireDirection decrements it once; FireShip waits until it
    /// reaches zero before cleanup.
    /// </summary>
    private int beamCoroutineCount; // Tracks active beam animations
    /// <summary>
    /// Beam objects from the current volley; they are destroyed and cleared two seconds after both
    /// directions finish.
    /// </summary>
    private List<Beam> beams;

    public static GameManager Instance;

    private void Awake()
    {
        Instance = this;
        disableInput = false;
        beams = new List<Beam>();

        // Set up audio source for looping ship movement sounds
        moveSoundSource = gameObject.AddComponent<AudioSource>();
        moveSoundSource.clip = ShipMoveLoopSfx;
        moveSoundSource.loop = true;
        moveSoundSource.playOnAwake = true;
        // Enabled only while a non-silent move is cruising, so the loop plays only in the middle
        // of a move.
        moveSoundSource.enabled = false;
    }

    private void Start()
    {
        shipControlsGroup.SetActiveRecursively(false);

        // Initialize players
        player1 = new Player("Blue", p1Color, p1ShipMat);
        player2 = new Player("Red", p2Color, p2ShipMat);

        // Create the 6x6 game grid
        grid = new Tile[GRID_SIZE, GRID_SIZE];
        for (int x = 0; x < GRID_SIZE; x++)
        {
            for (int y = 0; y < GRID_SIZE; y++)
            {
                // Tiles sit at whole-number offsets from this object, and ships are spawned at raw
                // (x, 0, y), so this object is expected at the origin for tiles and ships to line
                // up.
                GameObject tileObj = Instantiate(tilePrefab,
                    transform.position + new Vector3(x, 0, y),
                    Quaternion.identity) as GameObject;
                grid[x, y] = tileObj.GetComponent<Tile>();
            }
        }

        NewGame();
    }

    /// <summary>
    /// Initializes a new game with fresh ships and settings
    /// </summary>
    public void NewGame()
    {
        // Tile highlight state is cleared on restart so no reachable-tile marks from the previous
        // game linger.
        ClearHighlighting();
        // The selected ship is destroyed below, so its controls and close-up camera go with it.
        Deselect();

        // Reset players
        player1.ClearShips();
        player2.ClearShips();
        player1.ActionsPerTurn = StartingActions;
        player2.ActionsPerTurn = StartingActions;
        player1.beamMat = p1BeamMat;
        player2.beamMat = p2BeamMat;
        player1.plasmaMat = p1PlasmaMat;
        player2.plasmaMat = p2PlasmaMat;
        player1.backColor = p1BackColor;
        player2.backColor = p2BackColor;
        player1.particleMat = p1ParticleMat;
        player2.particleMat = p2ParticleMat;

        // Spawn Player 1's ships (row 1, rotated 180 degrees)
        CreateShip(1, 1, 180, player1);
        CreateShip(2, 1, 180, player1);
        CreateShip(3, 1, 180, player1);
        CreateShip(4, 1, 180, player1);

        // Spawn Player 2's ships (row 4, unrotated)
        CreateShip(1, 4, 0, player2);
        CreateShip(2, 4, 0, player2);
        CreateShip(3, 4, 0, player2);
        CreateShip(4, 4, 0, player2);

        // Start with Player 1
        currentPlayer = player1;
        sideBackgroundSprite.color = currentPlayer.backColor;

        // Give initial actions and apply handicap
        currentPlayer.ReplenishActions();
        currentPlayer.actions += Player1Handicap;
        // A cost of 0 only refreshes the action display without spending.
        UpdateActions(0);

        actionsManager.SetAP(currentPlayer.TotalAP(), currentPlayer.actions, currentPlayer.color);
        endTurnButton.SetActiveRecursively(true);
        SetTurnLabel();
    }

    /// <summary>
    /// Creates a new ship at the specified position and assigns it to a player
    /// </summary>
    private void CreateShip(int x, int y, float rotate, Player owner, Ship.Orientation orientation = Ship.Orientation.Vert)
    {
        GameObject shipObj = Instantiate(shipPrefab,
            new Vector3(x, 0, y),
            Quaternion.identity) as GameObject;

        Ship ship = shipObj.GetComponent<Ship>();
        ship.tile = grid[x, y];
        ship.owner = owner;
        // Tile and ship link both ways; MoveShip keeps this pairing when a ship changes tile.
        grid[x, y].ship = ship;

        // Rotate the 3D model to match player direction
        ship.model.Rotate(Vector3.up, rotate);

        // Apply player colors to ship materials
        foreach (MeshRenderer mr in ship.colouredPieces)
            mr.material = ship.owner.plasmaMat;
        foreach (MeshRenderer mr in ship.solidPieces)
            mr.material = ship.owner.mat;

        owner.ships.Add(ship);
    }

    /// <summary>
    /// Handles player rotating their selected ship
    /// </summary>
    public void RotateAction()
    {
        if (disableInput) return;

        // Rotation is refused silently when actions are short; no failure sound is played.
        if (currentPlayer.actions >= rotateCost)
        {
            ClearHighlighting();
            UpdateActions(rotateCost);
            // Rotates the selected ship, which must be non-null; the controls that call this are
            // shown only while a ship is selected.
            StartCoroutine(RotateShip(selected));
        }
    }

    /// <summary>
    /// Animates ship rotation between horizontal and vertical orientations
    /// </summary>
    public IEnumerator RotateShip(Ship s)
    {
        // Blocks selection, moves and end turn until the tween finishes.
        disableInput = true;
        audio.PlayOneShot(RotateSfx);

        if (s.orientation == Ship.Orientation.Horiz)
        {
            s.orientation = Ship.Orientation.Vert;
            // Vertical is the unrotated pose and horizontal is 90 degrees about Y, matching the
            // beam axes in FireShip.
            TweenRotation.Begin(s.gameObject, s.RotateSpeed, Quaternion.Euler(0f, 0f, 0f));
            yield return new WaitForSeconds(s.RotateSpeed);
        }
        else
        {
            s.orientation = Ship.Orientation.Horiz;
            TweenRotation.Begin(s.gameObject, s.RotateSpeed, Quaternion.Euler(0f, 90f, 0f));
            yield return new WaitForSeconds(s.RotateSpeed);
        }

        HighlightPossibleMoves(selected.x, selected.y);
        disableInput = false;

        // Runs after input is re-enabled because EndTurn returns early while input is disabled.
        if (currentPlayer.actions == 0)
            EndTurn();
    }

    /// <summary>
    /// Initiates weapon fire from the selected ship
    /// </summary>
    public void FireAction()
    {
        if (disableInput) return;

        Debug.Log("Fire");

        if (currentPlayer.actions >= fireCost)
        {
            UpdateActions(fireCost);
            // Actions are spent before the volley starts, so they are lost even if the beams hit
            // nothing.
            StartCoroutine(FireShip());
        }
    }

    /// <summary>
    /// Coordinates the firing sequence, with staggered left/right beams
    /// </summary>
    public IEnumerator FireShip()
    {
        disableInput = true;
        // Set before the first beam starts so the wait loop below cannot see zero between the two
        // launches.
        beamCoroutineCount = 2; // Expect two beam coroutines
        ClearHighlighting();
        yield return new WaitForSeconds(.2f);

        audio.PlayOneShot(BeamSfx[Random.Range(0, BeamSfx.Length)]);

        // Horizontal ships fire along ±x and vertical ships along ±y, both ways from the ship.
        if (selected.orientation == Ship.Orientation.Horiz)
        {
            StartCoroutine(FireDirection(-1, 0, selected.orientation));
            yield return new WaitForSeconds(staggerFireTime);

            if (staggerFireTime > 0)
                audio.PlayOneShot(BeamSfx[Random.Range(0, BeamSfx.Length)]);

            StartCoroutine(FireDirection(1, 0, selected.orientation));
        }
        else
        {
            StartCoroutine(FireDirection(0, 1, selected.orientation));
            yield return new WaitForSeconds(staggerFireTime);

            if (staggerFireTime > 0)
                audio.PlayOneShot(BeamSfx[Random.Range(0, BeamSfx.Length)]);

            StartCoroutine(FireDirection(0, -1, selected.orientation));
        }

        // Wait for both beam coroutines to complete
        while (beamCoroutineCount > 0)
            yield return null;

        Debug.Log("Finished firing");

        // Holds the finished beams on screen for two seconds before removing them.
        yield return new WaitForSeconds(2f);
        foreach (Beam beam in beams)
            Destroy(beam.gameObject);
        beams.Clear();

        HighlightPossibleMoves(selected.x, selected.y);
        disableInput = false;

        // On a win the turn is not passed; CheckWin has already hidden the turn controls.
        if (!CheckWin() && currentPlayer.actions == 0)
            EndTurn();
    }

    /// <summary>
    /// Checks for win/lose conditions after ship actions
    /// </summary>
    public bool CheckWin()
    {
        // Both sides out at once, possible after one volley, counts as a tie rather than a win.
        if (player1.NumActiveShips() == 0 && player2.NumActiveShips() == 0)
        {
            winnerManager.DoTie();
            HideForWin();
            return true;
        }
        else if (player1.NumActiveShips() == 0)
        {
            winnerManager.DoWinning(player2, player1);
            HideForWin();
            return true;
        }
        else if (player2.NumActiveShips() == 0)
        {
            winnerManager.DoWinning(player1, player2);
            HideForWin();
            return true;
        }
        return false;
    }

    private void HideForWin()
    {
        Deselect();
        endTurnButton.SetActiveRecursively(false);
    }

    /// <summary>
    /// Complex beam firing logic that handles amplification, collisions, and damage
    /// </summary>
    public IEnumerator FireDirection(int dx, int dy, Ship.Orientation aimingDir)
    {
        // Counts allies passed side-on. Example: two allies then an enemy side gives 1 + 2 = 3
        // damage.
        int capableDamage = 0;
        float currentBeamWidth = beamWidth;
        
        // Start firing from the adjacent tile in the given direction
        int x = selected.x + dx;
        int y = selected.y + dy;
        // Start of the current beam segment; each amplifier or damaged enemy starts a new segment
        // so widths step up along the beam.
        int runStartX = selected.x;
        int runStartY = selected.y;
        bool ended = false;

        // Beam travels in a straight line from the ship
        while (IsValidIndex(x, y))
        {
            Ship targ = grid[x, y].ship;
            if (targ == null)
            { x += dx; y += dy; continue; }

            if (targ.owner == currentPlayer)
            {
                // Flat means the target has the same orientation as the firing ship, so it faces
                // along the beam.
                if (targ.orientation == aimingDir)
                {
                    // Beam is stopped by ally ship
                    Debug.Log("Hit ally flat");
                    audio.PlayOneShot(BeamImpAllyFlatSfx);

                    CreateBeam(runStartX, runStartY, x, y, currentBeamWidth, currentBeamWidth);

                    GameObject particles = Instantiate(theShortParticleSystemPrefab,
                        new Vector3(x - dx / 2f, Beam.HEIGHT, y - dy / 2f),
                        Quaternion.identity) as GameObject;
                    particles.renderer.material = currentPlayer.particleMat;

                    ended = true;
                    break;
                }
                else
                {
                    //Amplifies damage
                    Debug.Log("Hit ally side");
                    // A disabled firing ship passes allies without amplifying, so its beam stays
                    // at base width and damage.
                    if (!selected.IsDisabled)
                    {
                        CreateBeam(runStartX, runStartY, x, y, currentBeamWidth, currentBeamWidth);
                        capableDamage++;
                        currentBeamWidth += beamWidthIncrease;

                        if(capableDamage == 1)
                            audio.PlayOneShot(BeamAmp1Sfx);
                        else if(capableDamage > 1)
                            audio.PlayOneShot(BeamAmp2Sfx);
                        
                        yield return new WaitForSeconds(fireStepDelay);

                        runStartX = x;
                        runStartY = y;
                    }
                }
            }
            else 
            {
                if (targ.orientation == aimingDir)
                {
                    // Hit enemy ship - damage or push
                    Debug.Log("Hit enemy flat");
                    CreateBeam(runStartX, runStartY, x, y, currentBeamWidth, currentBeamWidth);

                    GameObject particles = Instantiate(theLongParticleSystemPrefab,
                        new Vector3(x, Beam.HEIGHT, y),
                        Quaternion.identity) as GameObject;
                    particles.renderer.material = currentPlayer.particleMat;

                    // An unamplified beam never damages a flat enemy; it pushes instead. Damage
                    // returns false for a disabled target, which also falls back to pushing.
                    if (capableDamage > 0 && Damage(targ, capableDamage))
                    {
                        audio.PlayOneShot(BeamImpEnemyFlatDamageSfx);
                        yield return new WaitForSeconds(fireStepDelay);
                    }
                    else
                    {
                        // Ship is pushed back by the beam
                        audio.PlayOneShot(BeamImpEnemyFlatPushSfx);

                        float halfDelay = thereAndBackTime * thereAndBackTimeFraction;
                        // Limits collision damage to one point per push even if the loop runs more
                        // than once.
                        bool canDamage = true;


                        // x, y track the pushed ship's tile; the push moves at most one tile into
                        // an empty space.
                        while (IsValidIndex(x, y))
                        {
                            int nextX = x + dx;
                            int nextY = y + dy;

                            if (IsValidIndex(nextX, nextY))
                            {
                                if (grid[nextX, nextY].ship == null)
                                {
                                    // Ship slides to the next tile
                                    grid[nextX, nextY].shortestPath.Clear();
                                    grid[nextX, nextY].shortestPath.Add(grid[nextX, nextY].transform.position);
                                    // Silent move; the end of the volley (highlight, input, win
                                    // check and turn) stays with FireShip.
                                    StartCoroutine(MoveShip(grid[x, y].ship, grid[nextX, nextY], true));
                                    break;
                                }
                                else
                                {
                                    // Ship slams into another ship
                                    BumpShip(grid[x, y].ship, nextX, nextY);
                                    audio.PlayOneShot(ShipCollideSfx);

                                    yield return new WaitForSeconds(halfDelay);

                                    if (canDamage)
                                    {
                                        canDamage = false;
                                        // Damages the pushed ship, not the ship it ran into.
                                        Damage(grid[x, y].ship, 1);
                                    }

                                    audio.PlayOneShot(ShipCollideSfx);
                                }
                            }
                            else
                            {
                                //Ship bumps the edge of the board 
                                BumpShip(grid[x, y].ship, nextX, nextY);

                                yield return new WaitForSeconds(halfDelay);
                                audio.PlayOneShot(ShipDmgEdgeSfx);
                                Damage(grid[x, y].ship, 1);

                                Instantiate(theShortParticleSystemPrefab,
                                    new Vector3(x + dx / 2f, Beam.HEIGHT, y + dy / 2f),
                                    Quaternion.identity);
                                break;
                            }

                            // Reached only after a ship-on-ship bump, so this advances to the
                            // blocker and retries pushing it one tile on.
                            x += dx;
                            y += dy;
                        }
                    }

                    ended = true;
                    break;
                }
                else
                {
                    // Hit enemy side - continue damage
                    Debug.Log("Hit enemy side");
                    CreateBeam(runStartX, runStartY, x, y, currentBeamWidth, currentBeamWidth);

                    // The segment is drawn even when the shooter is disabled, but damage and the
                    // new segment start only when it is not.
                    if (!selected.IsDisabled)
                    {
                        GameObject particles = Instantiate(theLongParticleSystemPrefab,
                            new Vector3(x, Beam.HEIGHT, y),
                            Quaternion.identity) as GameObject;
                        particles.renderer.material = currentPlayer.particleMat;

                        if (Damage(targ, 1 + capableDamage))
                        {
                            audio.PlayOneShot(BeamImpEnemySideSfx[Random.Range(0, BeamImpEnemySideSfx.Length)]);

                            yield return new WaitForSeconds(fireStepDelay);

                            runStartX = x;
                            // Only a damaged enemy starts a new segment; an already disabled one
                            // is passed without one.
                            runStartY = y;
                        }
                    }
                }
            }

            x += dx;
            y += dy;
        }

        // If beam didn't hit anything, extend it to max distance
        if (!ended)
            CreateBeam(runStartX, runStartY, x + dx * INF, y + dy * INF, currentBeamWidth, currentBeamWidth);
        
        yield return null;
        // Decremented one frame after the last beam so FireShip sees both beams finished together.
        beamCoroutineCount--; //This is the signal that the fire action is completely finished
    }

    /// <summary>
    /// Creates a visual ship animation in response to an enemy collision
    /// </summary>
    private void BumpShip(Ship targ, int nextX, int nextY)
    {
        // The pushed ship bounces toward (nextX, nextY) and back without changing tiles.
        TweenPosition tween = TweenPosition.Begin(targ.gameObject, thereAndBackTime, new Vector3(nextX, 0, nextY));
        tween.animationCurve = thereAndBackCurve;
        tween.duration = thereAndBackTime;
    }

    /// <summary>
    /// Fires a beam from one tile to another
    /// </summary>
    private void CreateBeam(int sx, int sy, int fx, int fy, float swidth, float fwidth)
    {
        Beam b = ((GameObject)Instantiate(beamPrefab)).GetComponent<Beam>();
        b.FireAnim(sx, sy, fx, fy, swidth, fwidth);
        b.renderer.material = currentPlayer.beamMat;
        beams.Add(b);
    }

    /// <summary>
    /// Returns:
    /// False if the ship is already disabled
    /// True if otherwise
    /// </summary>
    public bool Damage(Ship s, int amount)
    {
        if (!s.IsDisabled)
        {
            s.life -= amount;
            // Destroy on an already destroyed wing is a no-op, so repeated hits are harmless here.
            if(s.life < 1)
                Destroy(s.wings1);

            if(s.life < 2)
                Destroy(s.wings2);

            if (s.life < 3) 
                Destroy(s.wings3);

            if (s.IsDisabled)
                audio.PlayOneShot(ShipDisableSfx);
            
            return true;
        }
        return false; 
    }

    public IEnumerator MoveShip(Ship s, Tile destination, bool silent = false)
    {
        disableInput = true;

        // Total path time used by each tween call; the durations are overridden right after.
        float travelTime = destination.shortestPath.Count * s.MoveSpeed;

        // Occupancy moves immediately, before the animation, so later beam and path checks already
        // see the new tile.
        s.tile.ship = null;
        s.tile = destination;
        destination.ship = s;

        TweenPosition t = TweenPosition.Begin(s.gameObject, travelTime, destination.shortestPath[0]);
        t.animationCurve = moveStartCurve;
        if (destination.shortestPath.Count == 1)
            t.animationCurve = moveOneSpaceCurve;
        // The first step always takes MoveSpeed regardless of path length.
        t.duration = s.MoveSpeed;

        if (!silent)
            audio.PlayOneShot(ShipMoveHeadSfx);

        // The head clip overlaps the next segment by moveOverlapStartSfxAmount, so the loop starts
        // slightly before the head clip ends.
        float startupLength = ShipMoveHeadSfx.length - moveOverlapStartSfxAmount;

        yield return new WaitForSeconds(startupLength);

        if (!silent)
            moveSoundSource.enabled = true;

        if (!silent)
            moveSoundSource.Play();

        if (destination.shortestPath.Count > 1)
            yield return new WaitForSeconds(s.MoveSpeed - startupLength);

        int node = 1;

        // Middle nodes use constant cruise speed; the last node gets the deceleration curve below.
        while (node < destination.shortestPath.Count - 1)
        {
            startupLength = 0;
            TweenPosition tw = TweenPosition.Begin(s.gameObject, travelTime, destination.shortestPath[node]);
            tw.animationCurve = moveConstCurve;
            tw.duration = s.CruiseSpeed;

            yield return new WaitForSeconds(s.CruiseSpeed);

            node++;
        }

        if (destination.shortestPath.Count > 1)
        {
            startupLength = 0;
            TweenPosition tw = TweenPosition.Begin(s.gameObject, travelTime, destination.shortestPath[node]);
            tw.animationCurve = moveEndCurve;
            tw.duration = s.MoveSpeed;
        }

        // Finishes the last step early by the tail overlap so the tail clip starts before the ship
        // stops.
        yield return new WaitForSeconds(s.MoveSpeed - moveOverlapEndSfxAmount - startupLength);

        // Turned off even for silent moves, which also stops a loop from a move started earlier.
        moveSoundSource.enabled = false;

        if (!silent)
            audio.PlayOneShot(ShipMoveTailSfx);

        yield return new WaitForSeconds(moveOverlapEndSfxAmount);

        // A push's silent move leaves the highlight, input and turn to FireShip.
        if (silent)
            yield break;

        HighlightPossibleMoves(selected.x, selected.y);
        disableInput = false;

        if (currentPlayer.actions == 0)
            EndTurn();
    }

    /// <summary>
    /// Handles ship selection and movement logic
    /// </summary>
    public void SelectShip(Ship s, Tile t)
    {
        if (disableInput) return;

        if (selected)
        {
            // Handle movement to empty tile
            if (s == null && currentPlayer.actions >= moveCost * t.shortestPath.Count && t.shortestPath.Count > 0)
            {                
                ClearVisualHighlighting();
                UpdateActions(moveCost * t.shortestPath.Count);
                StartCoroutine(MoveShip(selected, t));
            }
            // Switch to a different ship
            if (s != null && s.owner == currentPlayer && s != selected)
            {
                ClearVisualHighlighting();
                HighlightPossibleMoves(t.x, t.y);
                audio.PlayOneShot(MenuSelectSfx);

                selected.Select(false);
                selected = s;
                SelectSelected();
            }
        }
        // Select a new ship
        else if (s != null && s.owner == currentPlayer)
        {
            selected = s;
            SelectSelected();
            shipControlsGroup.SetActiveRecursively(true);

            audio.PlayOneShot(MenuSelectSfx);
            HighlightPossibleMoves(t.x, t.y);
        }
    }

    #region Tile Highlighting System

    /// <summary>
    /// Shows all tiles the selected ship can move to
    /// </summary>
    private void HighlightPossibleMoves(int x, int y)
    {
        ClearHighlighting();
        // Marks the start tile so the search never routes back through it.
        grid[x, y].processed = true;

        // Check all four orthogonal directions
        RecursiveHighlight(currentPlayer.actions, x - 1, y, new List<Vector3>());
        RecursiveHighlight(currentPlayer.actions, x + 1, y, new List<Vector3>());
        RecursiveHighlight(currentPlayer.actions, x, y - 1, new List<Vector3>());
        RecursiveHighlight(currentPlayer.actions, x, y + 1, new List<Vector3>());

        // Optionally check diagonal directions
        if (allowDiagonals)
        {
            RecursiveHighlight(currentPlayer.actions, x - 1, y + 1, new List<Vector3>());
            RecursiveHighlight(currentPlayer.actions, x + 1, y + 1, new List<Vector3>());
            RecursiveHighlight(currentPlayer.actions, x + 1, y - 1, new List<Vector3>());
            RecursiveHighlight(currentPlayer.actions, x - 1, y - 1, new List<Vector3>());
        }
    }

    /// <summary>
    /// Recursively finds all reachable tiles within movement range
    /// </summary>
    private void RecursiveHighlight(int apLeft, int x, int y, List<Vector3> path)
    {
        // Stop conditions: no AP left, invalid tile, or occupied tile
        if (apLeft == 0 || !IsValidIndex(x, y) || grid[x, y].ship != null ||
            (grid[x, y].processed && path.Count + 1 >= grid[x, y].shortestPath.Count))
            return;

        // A copy, so sibling branches do not share and grow each other's path list.
        List<Vector3> p = new List<Vector3>(path);
        p.Add(grid[x, y].transform.position);
        grid[x, y].processed = true;
        grid[x, y].shortestPath = p;

        grid[x, y].Highlight(true, currentPlayer.color);

        // Continue exploring in all directions
        RecursiveHighlight(apLeft - 1, x - 1, y, p);
        RecursiveHighlight(apLeft - 1, x + 1, y, p);
        RecursiveHighlight(apLeft - 1, x, y - 1, p);
        RecursiveHighlight(apLeft - 1, x, y + 1, p);

        if (allowDiagonals)
        {
            RecursiveHighlight(apLeft - 1, x - 1, y + 1, p);
            RecursiveHighlight(apLeft - 1, x + 1, y + 1, p);
            RecursiveHighlight(apLeft - 1, x + 1, y - 1, p);
            RecursiveHighlight(apLeft - 1, x - 1, y - 1, p);
        }
    }
    /// <summary>
    /// Removes all tile highlighting
    /// </summary>
    private void ClearHighlighting()
    {
        for (int j = 0; j < GRID_SIZE; j++)
        {
            for (int k = 0; k < GRID_SIZE; k++)
            {
                grid[j, k].Highlight(false, Color.clear);
            }
        }
    }

    /// <summary>
    /// Dims highlighting for visual feedback without clearing logic state
    /// </summary>
    private void ClearVisualHighlighting()
    {
        for (int j = 0; j < GRID_SIZE; j++)
        {
            for (int k = 0; k < GRID_SIZE; k++)
            {
                // Only hides the colour; processed flags and paths stay until ClearHighlighting.
                grid[j, k].higlightPlane.material.SetColor("_Color", Color.clear);
            }
        }
    }
    #endregion

    /// <summary>
    /// Ends the current player's turn and switches to the other player
    /// </summary>
    public void EndTurn()
    {
        // Ignored while an animation is running; coroutines call this only after re-enabling
        // input.
        if (disableInput) return;

        if (selected)
            Deselect();

        // Switch players
        currentPlayer = (player1 == currentPlayer) ? player2 : player1;

        // Update UI and game state for new player
        currentPlayer.ReplenishActions();
        sideBackgroundSprite.color = currentPlayer.backColor;

        // Let's refresh the number of actions available
        actionsManager.SetAP(currentPlayer.TotalAP(), currentPlayer.actions, currentPlayer.color);
        UpdateActions(0);

        turnManager.DoTurn(currentPlayer);
        SetTurnLabel();
    }

    private void SetTurnLabel()
    {
        playerTurnLabel.text = currentPlayer.name + "'s Turn";
        playerTurnLabel.color = currentPlayer.color;
    }

    /// <summary>
    /// Focuses camera on the selected ship
    /// </summary>
    public void SelectSelected()
    {
        selected.Select(true);
        orbitCamera.enabled = true;
        orbitCam.target = selected.transform;
    }

    /// <summary>
    /// Deselects the current ship and clears highlighting
    /// </summary>
    public void Deselect()
    {
        // Does nothing mid-animation, so HideForWin only clears selection when input is not
        // blocked.
        if (disableInput) return;

        if (selected != null)
        {
            // Return camera to default view
            orbitCamera.enabled = false;

            selected.Select(false);
            ClearHighlighting();
        }
        shipControlsGroup.SetActiveRecursively(false);
        selected = null;
    }

    /// <summary>
    /// Checks if grid coordinates are within valid bounds
    /// </summary>
    private bool IsValidIndex(int x, int y)
    {
        return x >= 0 && x < GRID_SIZE && y >= 0 && y < GRID_SIZE;
    }

    /// <summary>
    /// Updates action points and refreshes UI
    /// </summary>
    private void UpdateActions(int cost)
    {
        currentPlayer.actions -= cost;
        actionsManager.UseAp(cost);
    }
}
