/*
 * Runs an endless-runner round on a straight line of tiles one unit apart, some of which are
 * obstacles. StartNewGame builds 200 tiles and waits. An upward swipe sets GameInProgress, and
 * from then on each frame moves the player and camera forward faster, adds a tile per unit
 * travelled and scores one point per 10 units. Other swipes move the next obstacle ahead. The
 * round ends once the player's LastObstacle is set. Init must run before StartNewGame, because
 * StartNewGame restores the camera offset that Init captures.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using GALRINOR;

public class ThePath : GameControllerBase {

    [SerializeField] Player m_player;
    [SerializeField] float m_obstacleDistance;
    [SerializeField] GameObject m_tile;
    [SerializeField] float m_startingSpeed;
    [SerializeField] float m_speedIncrease;
    [SerializeField] int m_distanceBetweenObstacles;
    [SerializeField] int m_noObstacleUntil;
    int m_tileIndex;
    [SerializeField] Material m_highlightedMaterial;
    [SerializeField] Material m_normalMaterial;
    [SerializeField] Obstacle[] m_obstaclePrefabs;
    /// <summary>
    /// Name of the last obstacle prefab spawned, used to avoid spawning the same one twice in a
    /// row; it is not cleared between rounds.
    /// </summary>
    string m_lastObstacle;

    List<GameObject> m_tiles;
    int m_currentSwipeIndex;
    float m_distance;
    float m_timer;
    float m_nextTileDistance;

    Vector3 m_inputStartPosition;
    /// <summary>
    /// Set once a drag counts as a swipe and cleared on release, so one press triggers at most one
    /// swipe.
    /// </summary>
    bool waitForFingerUp;
    List<FragmentedObject> m_fragmentedTiles;

    Obstacle m_highlightedObstacle;

    Vector3 m_cameraOffset;

    public override void Init () {
        m_cameraOffset = GameCamera.Instance.transform.localPosition;
    }


    void Update () {
        if (GameIsOver) {
            return;
        }

        ProcessInput();
        
        if (!GameInProgress) {
            return;
        }
        m_timer += Time.deltaTime;

        MovePlayer();
        UpdateFragmentedTiles();

        Points = (int)(m_player.transform.position.z / 10);

        if (m_player.LastObstacle != null) {
            GameOver("Game Over!\n\nPoints:\n" + Points);
        }
    }


    void UpdateFragmentedTiles () {
        // Progress grows with distance outside a window that runs from 1 unit behind the player to
        // 40 ahead. A tile 21 behind gets 0.1 and one 50 ahead gets 0.5. Values above 1 are passed
        // on unclamped, such as 8 for a tile 200 ahead.
        var revealDistance = 40f;
        foreach (var t in m_fragmentedTiles) {
            var distance = t.transform.position.z - m_player.transform.position.z;

            if (distance < -1) {
                t.SetProgress((-distance - 1) / 200);
            }
            else if (distance > revealDistance) {
                t.SetProgress((distance - revealDistance) / 20);
            }
            else {
                t.SetProgress(0);
            }
        }
    }


    void MovePlayer () {
        // Speed grows linearly with play time: a starting speed of 5 and an increase of 0.1 give 6
        // after 10 seconds.
        var speed = m_startingSpeed + m_timer * m_speedIncrease;

        m_distance += speed * Time.deltaTime;
        m_nextTileDistance -= speed * Time.deltaTime;

        // Adds one tile per unit travelled, or several when one frame covers more than a unit, so
        // the path stays about 200 tiles ahead.
        while (m_nextTileDistance < 0) {
            m_nextTileDistance++;
            AddNewTile();
        }

        m_player.Move(speed * Time.deltaTime);
        GameCamera.Instance.transform.position += new Vector3(0, 0, speed * Time.deltaTime);
    }


    void ProcessInput () {
        if (Input.GetMouseButtonDown(0)) {
            m_inputStartPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0)) {
            waitForFingerUp = false;
        }

        if (Input.GetMouseButton(0) && !waitForFingerUp) {
            var direction = Input.mousePosition - m_inputStartPosition;

            // A drag counts as a swipe once it is longer than an eighth of the screen width, which
            // is 135 pixels on a screen 1080 wide.
            if (direction.magnitude > Screen.width / 8) {
                waitForFingerUp = true;

                direction.Normalize();
                // The four values are the normalized vector's components and their negations. The
                // largest one names the dominant axis and its sign, and a tie fires no direction
                // because every test is strict.
                var horizontal = -direction.x;
                var vertical = -direction.y;
                var horizontalPos = direction.x;
                var verticalPos = direction.y;

                // Before the round starts only an upward swipe counts, and it just starts the game
                // without moving an obstacle.
                if (!GameInProgress) {
                    if (verticalPos > horizontal && verticalPos > vertical &&
                        verticalPos > horizontalPos && !GameInProgress) {
                        GameInProgress = true;
                    }
                    return;
                }

                if (horizontal > vertical && horizontal > horizontalPos &&
                    horizontal > verticalPos) {
                    MoveNextObstacle(Vector3.left);
                }
                if (vertical > horizontal && vertical > horizontalPos &&
                    vertical > verticalPos) {
                    MoveNextObstacle(Vector3.down);
                }
                if (horizontalPos > vertical && horizontalPos > horizontal &&
                    horizontalPos > verticalPos) {
                    MoveNextObstacle(Vector3.right);
                }
                if (verticalPos > horizontal && verticalPos > vertical &&
                    verticalPos > horizontalPos) {
                    MoveNextObstacle(Vector3.up);
                }
            }

        }
    }


    void MoveNextObstacle (Vector3 direction) {
        // Tile i sits at local z = i, so the player's truncated z skips tiles already behind.
        m_currentSwipeIndex = Mathf.Max(m_currentSwipeIndex, (int)m_player.transform.position.z);

        for (int i = m_currentSwipeIndex; i < m_tiles.Count; i++) {
            var obstacle = m_tiles[i].GetComponent<Obstacle>();
            if (obstacle != null) {
                // Only the first obstacle found is tried. A successful move advances the index
                // past it, while a refused move leaves the index where it is, so the next swipe
                // retries the same obstacle.
                if (obstacle.Move(0, 0.1f, direction)) {
                    m_currentSwipeIndex = i + 1;
                }
                break;
            }
        }
    }


    private void ClearPreviousGame () {
        if (m_tiles == null) {
            m_tiles = new List<GameObject>();
        }
        for (int i = 0; i < m_tiles.Count; i++) {
            Destroy(m_tiles[i]);
        }
        m_tiles.Clear();
        m_fragmentedTiles.Clear();
    }

    private void AddNewTile () {
        GameObject newTile = null;
        // Obstacles appear every m_distanceBetweenObstacles tiles from m_noObstacleUntil on: with
        // 5 and 12 they fall at indices 15, 20, 25 and so on. The interval must be non-zero for
        // the modulo.
        if (m_tileIndex % m_distanceBetweenObstacles == 0 && m_tileIndex >= m_noObstacleUntil) {
            var prefabToSpawn = UnityEngine.Random.Range(0, m_obstaclePrefabs.Length);
            // Rerolls until the prefab differs from the previous obstacle by name, while some
            // prefab has another name; with one prefab, or all sharing a name, it repeats.
            while (m_lastObstacle == m_obstaclePrefabs[prefabToSpawn].name && Array.Exists(m_obstaclePrefabs, o => o.name != m_lastObstacle)) {
                prefabToSpawn = UnityEngine.Random.Range(0, m_obstaclePrefabs.Length);
            }

            m_lastObstacle = m_obstaclePrefabs[prefabToSpawn].name;
            newTile = Instantiate(m_obstaclePrefabs[prefabToSpawn]).gameObject;
        }
        else {
            newTile = Instantiate(m_tile);
        }

        newTile.transform.SetParent(transform);
        // Using m_tiles.Count as local z places tiles one unit apart in the order they spawn.
        newTile.transform.localPosition = new Vector3(0, 0, m_tiles.Count);

        var fragmented = newTile.transform.GetComponentsInChildren<FragmentedObject>();
        foreach (var fo in fragmented) {
            m_fragmentedTiles.Add(fo);
        }

        m_tiles.Add(newTile);
        m_tileIndex++;
    }

    public override void StartNewGame () {
        if (m_fragmentedTiles == null) {
            m_fragmentedTiles = new List<FragmentedObject>();
        }

        GameInProgress = false;
        GameIsOver = false;
        ClearPreviousGame();
        m_nextTileDistance = 1;
        m_tileIndex = 0;
        m_currentSwipeIndex = 0;

        m_distance = 0;
        m_timer = 0;

        m_player.SetPosition(new Vector3(0, 0.25f, 0));
        GameCamera.Instance.transform.position = m_cameraOffset;
        // Builds 200 tiles first, then sets fragment progress before the first frame, so distant
        // tiles start outside the reveal window.
        for (int i = 0; i < 200; i++) {
            AddNewTile();
        }

        UpdateFragmentedTiles();
    }

}
