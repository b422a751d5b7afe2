/*
 * Runs a 9x9 knot board stored in fields. Awake gathers the nine column arrays, fills the board
 * for the current scene and moves the knot objects to match it. Each frame, Update picks a knot by
 * mouse raycast or by controller navigation. A click toggles that knot plus one knot in each
 * neighbouring column and animates them with LeanTween. While a move animates, isKnotsChanging
 * locks input; when the move ends, CheckIfSolved counts the raised knots and fires puzzleSolved at
 * zero.
 */
using JacobGames.SuperInvoke;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

/// <summary>
/// The knots in this puzzle change the following on its opposed side.
/// Left knot influences Right knots. Right knot influences Left knots. 
/// If there is a knot missing in that column k-1 (left) or k+1 (right) chooses the last idx row value with knot instead
/// </summary>
public class KnotPuzzle : MonoBehaviour {

    /// <summary>
    /// Invoked once the board has no raised knots left; it may be null.
    /// </summary>
    public System.Action puzzleSolved;

    public GameObject[] column0Knots;
    public GameObject[] column1Knots;
    public GameObject[] column2Knots;
    public GameObject[] column3Knots;
    public GameObject[] column4Knots;
    public GameObject[] column5Knots;
    public GameObject[] column6Knots;
    public GameObject[] column7Knots;
    public GameObject[] column8Knots;

    public GameObject knotHintCube1;
    public GameObject knotHintCube2;

    /// <summary>
    /// Holds column0Knots to column8Knots in order, so columnsOfKnots[c][r] is the object for
    /// fields[r, c].
    /// </summary>
    private List<GameObject[]> columnsOfKnots;

    /// <summary>
    /// Indexed [row, column]: -1 is a cell with no knot slot, 0 is a lowered knot and 1 is a raised
    /// knot. ChangeFieldState only flips between 0 and 1, so the -1 layout stays fixed after
    /// InitFields.
    /// </summary>
    private int[,] fields;

    /// <summary>
    /// Set from a click until the SuperInvoke callback in FieldClicked runs; Update ignores
    /// selection and clicks while it is true.
    /// </summary>
    private bool isKnotsChanging;


    //controller input ->
    //for buttonDown control
    private GameObject selectedKnotObject;
    /// <summary>
    /// Row and column of selectedKnotObject, kept only by the controller path; the mouse path sets
    /// selectedKnotObject but not these.
    /// </summary>
    private int selectedKnotRow;
    private int selectedKnotCol;
    public GameObject selectedKnotMarker;
    /// <summary>
    /// Time.time of the last controller step, used to allow at most one step every 0.1 seconds.
    /// </summary>
    float lastMovementTimeViaStick;
    //controller input <-

    private AudioSource knotAudio1;
    private AudioSource knotAudio2;
    private AudioSource solvedEffect;

    public AudioClip knotAudio1Clip;
    public AudioClip knotAudio2Clip;
    public AudioClip solvedEffectClip;

    /// <summary>
    /// World Y for a raised knot and for a lowered knot; knot objects are moved only along Y.
    /// </summary>
    public float enabledKnotObjectY = 7.171f;
    public float disableKnotObjectY = 7.1f;

    /// <summary>
    /// Knot count after the previous finished move, which CheckIfSolved compares against to detect
    /// a player adding knots.
    /// </summary>
    private int lastKnotCount;

    /// <summary>
    /// Number of cells that InitKnots sets to 1 for the current scene (27 or 7).
    /// </summary>
    private int initKnotCount;

    /// <summary>
    /// columnsOfKnots must be filled before SetKnotObjectsToInitPos reads it. The audio sources are
    /// added here but routed to the sfx mixer group only in Start.
    /// </summary>
    private void Awake() {
        columnsOfKnots = new List<GameObject[]>();
        columnsOfKnots.Add(column0Knots);
        columnsOfKnots.Add(column1Knots);
        columnsOfKnots.Add(column2Knots);
        columnsOfKnots.Add(column3Knots);
        columnsOfKnots.Add(column4Knots);
        columnsOfKnots.Add(column5Knots);
        columnsOfKnots.Add(column6Knots);
        columnsOfKnots.Add(column7Knots);
        columnsOfKnots.Add(column8Knots);

        InitFields();
        SetKnotObjectsToInitPos();

        knotAudio1 = gameObject.AddComponent<AudioSource>();
        knotAudio1.clip = knotAudio1Clip;

        knotAudio2 = gameObject.AddComponent<AudioSource>();
        knotAudio2.clip = knotAudio2Clip;

        solvedEffect = gameObject.AddComponent<AudioSource>();
        solvedEffect.clip = solvedEffectClip;
    }

    void Start() {
        GameManager.Instance.GetInGameCanvas().EnableHintOnOffToggleButton();

        knotAudio1.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        knotAudio2.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        solvedEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
    }

    /// <summary>
    /// A new array starts at all 0, so the -1 layout is written before the knots. A scene other
    /// than MirrorWorld01 or Library1 gets a board of lowered knots with no gaps, and InitKnots
    /// sets no count for it.
    /// </summary>
    public void InitFields() {
        fields = new int[9, 9];
        InitWithNoKnots();
        InitKnots();
    }

    public bool IsActive {
        get; set;
    }

    /// <summary>
    /// Marks the cells that have no knot slot in each scene; clicks, knot positioning and
    /// FindTheLastValidRowIdxInColumn all skip these cells.
    /// </summary>
    private void InitWithNoKnots() {
        if (Player.Instance.GetCurrentScene is MirrorWorld01) {
            fields[2, 0] = -1;

            fields[3, 0] = -1;
            fields[3, 8] = -1;

            fields[4, 0] = -1;
            fields[4, 1] = -1;
            fields[4, 8] = -1;

            fields[5, 0] = -1;
            fields[5, 1] = -1;
            fields[5, 4] = -1;
            fields[5, 8] = -1;

            fields[6, 0] = -1;
            fields[6, 1] = -1;
            fields[6, 3] = -1;
            fields[6, 4] = -1;
            fields[6, 5] = -1;
            fields[6, 8] = -1;

            fields[7, 0] = -1;
            fields[7, 1] = -1;
            fields[7, 3] = -1;
            fields[7, 4] = -1;
            fields[7, 5] = -1;
            fields[7, 6] = -1;
            fields[7, 7] = -1;
            fields[7, 8] = -1;

            fields[8, 0] = -1;
            fields[8, 1] = -1;
            fields[8, 3] = -1;
            fields[8, 4] = -1;
            fields[8, 5] = -1;
            fields[8, 6] = -1;
            fields[8, 7] = -1;
            fields[8, 8] = -1;
        } else if (Player.Instance.GetCurrentScene is Library1) {
            fields[0, 5] = -1;
            fields[0, 6] = -1;
            fields[0, 7] = -1;
            fields[0, 8] = -1;

            fields[1, 5] = -1;
            fields[1, 6] = -1;
            fields[1, 7] = -1;
            fields[1, 8] = -1;

            fields[2, 4] = -1;
            fields[2, 5] = -1;
            fields[2, 6] = -1;
            fields[2, 7] = -1;
            fields[2, 8] = -1;

            fields[3, 0] = -1;
            fields[3, 3] = -1;
            fields[3, 4] = -1;
            fields[3, 5] = -1;
            fields[3, 6] = -1;
            fields[3, 7] = -1;
            fields[3, 8] = -1;

            fields[4, 0] = -1;
            fields[4, 1] = -1;
            fields[4, 2] = -1;
            fields[4, 3] = -1;
            fields[4, 4] = -1;
            fields[4, 5] = -1;
            fields[4, 6] = -1;
            fields[4, 7] = -1;
            fields[4, 8] = -1;

            fields[5, 0] = -1;
            fields[5, 1] = -1;
            fields[5, 2] = -1;
            fields[5, 3] = -1;
            fields[5, 4] = -1;
            fields[5, 5] = -1;
            fields[5, 6] = -1;
            fields[5, 7] = -1;
            fields[5, 8] = -1;

            fields[6, 0] = -1;
            fields[6, 1] = -1;
            fields[6, 2] = -1;
            fields[6, 3] = -1;
            fields[6, 4] = -1;
            fields[6, 5] = -1;
            fields[6, 6] = -1;
            fields[6, 7] = -1;
            fields[6, 8] = -1;

            fields[7, 0] = -1;
            fields[7, 1] = -1;
            fields[7, 2] = -1;
            fields[7, 3] = -1;
            fields[7, 4] = -1;
            fields[7, 5] = -1;
            fields[7, 6] = -1;
            fields[7, 7] = -1;
            fields[7, 8] = -1;

            fields[8, 0] = -1;
            fields[8, 1] = -1;
            fields[8, 2] = -1;
            fields[8, 3] = -1;
            fields[8, 4] = -1;
            fields[8, 5] = -1;
            fields[8, 6] = -1;
            fields[8, 7] = -1;
            fields[8, 8] = -1;
        }
    }

    /// <summary>
    /// Raises the starting knots. None of these cells overlaps a -1 cell from InitWithNoKnots, and
    /// initKnotCount matches the number of cells set here.
    /// </summary>
    private void InitKnots() {
        if (Player.Instance.GetCurrentScene is MirrorWorld01) {
            fields[0, 1] = 1;
            fields[0, 5] = 1;
            fields[0, 7] = 1;

            fields[1, 0] = 1;
            fields[1, 1] = 1;
            fields[1, 3] = 1;
            fields[1, 5] = 1;
            fields[1, 6] = 1;
            fields[1, 7] = 1;

            fields[2, 2] = 1;
            fields[2, 3] = 1;
            fields[2, 5] = 1;
            fields[2, 6] = 1;
            fields[2, 8] = 1;

            fields[3, 3] = 1;
            fields[3, 4] = 1;
            fields[3, 7] = 1;

            fields[4, 2] = 1;
            fields[4, 6] = 1;

            fields[5, 3] = 1;
            fields[5, 5] = 1;
            fields[5, 6] = 1;
            fields[5, 7] = 1;

            fields[6, 6] = 1;
            fields[6, 7] = 1;

            fields[7, 2] = 1;

            fields[8, 2] = 1;

            initKnotCount = 27;
        } else if (Player.Instance.GetCurrentScene is Library1) {
            fields[0, 0] = 1;
            fields[0, 4] = 1;

            fields[1, 1] = 1;
            fields[1, 3] = 1;

            fields[2, 0] = 1;
            fields[2, 2] = 1;

            fields[3, 1] = 1;

            initKnotCount = 7;
        }
        // Sets the starting baseline, so CheckIfSolved compares the first move against the initial
        // count.
        lastKnotCount = initKnotCount;
    }

    /// <summary>
    /// Snaps each knot object's Y to match fields, without animation; cells at -1 keep their scene
    /// position. The inner loop indexes fields by array position, so each column array must have at
    /// most nine entries.
    /// </summary>
    public void SetKnotObjectsToInitPos() {
        for (int i = 0; i < columnsOfKnots.Count; i++) {
            GameObject[] knot = columnsOfKnots[i];
            for (int j = 0; j < knot.Length; j++) {
                if (fields[j, i] != -1) {
                    knot[j].transform.position = new Vector3(knot[j].transform.position.x, fields[j, i] == 0 ? disableKnotObjectY : enabledKnotObjectY, knot[j].transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// The marker is updated before the IsActive check, so it still follows the last selection
    /// while the puzzle is inactive.
    /// </summary>
    void Update() {
        SetSelectedKnotMarker();

        if (IsActive && !isKnotsChanging) {
            if (!Settings.IsControllerInput) {
                // Cleared every frame, so the marker shows only while the mouse is over a knot.
                selectedKnotObject = null;

                Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                RaycastHit hit;
                // Only hits within 100 units on LayerHelper.UsableLayer count. The hit object is
                // then looked up in each column array to recover its row and column.
                if (Physics.Raycast(ray, out hit, 100f)) {

                    if (hit.collider.gameObject.layer == LayerHelper.UsableLayer) {

                        GameObject knot = hit.collider.gameObject;

                        int selectedKnotIdx = -1;
                        int columnsOfKnotsIdxToCheck = -1;

                        for (int i = 0; i < columnsOfKnots.Count; i++) {
                            if ((selectedKnotIdx = IndexOfKnot(columnsOfKnots[i], knot)) != -1) {
                                columnsOfKnotsIdxToCheck = i;
                                break;
                            }
                        }

                        if (selectedKnotIdx != -1 && columnsOfKnotsIdxToCheck != -1) {
                            selectedKnotObject = FindKnot(selectedKnotIdx, columnsOfKnotsIdxToCheck);
                            // A click takes priority; hint cubes are placed only on frames without
                            // a click.
                            if (Input.GetMouseButtonDown(0)) {
                                FieldClicked(selectedKnotIdx, columnsOfKnotsIdxToCheck);
                            } else if (GameManager.Instance.IsFullscreenPuzzleHintOn) {
                                HighlightAffectedKnots(selectedKnotIdx, columnsOfKnotsIdxToCheck);
                            }
                        }
                    }
                }
            } else {
                // Rewired's ReInput must be ready before any controller action is read.
                if (!ReInput.isReady) {
                    return;
                }
                //Cancel controller input handling if nothing changes
                if (selectedKnotObject != null && !IsThereAnyControllerInput()) {
                    return;
                }

                //Selecting first available knot if none is selected
                if (selectedKnotObject == null) {
                    int selectedKnotIdx = -1;
                    int c = 0;
                    for (; c < 9; c++) {
                        selectedKnotIdx = FindTheLastValidRowIdxInColumn(c);
                        if (selectedKnotIdx > -1) {
                            break;
                        }
                    }

                    if (selectedKnotIdx > -1) {
                        selectedKnotObject = FindKnot(selectedKnotIdx, c);
                        selectedKnotCol = c;
                        selectedKnotRow = selectedKnotIdx;
                    }
                }


                // Works on copies of the row and column, so a step is applied only if its target
                // exists. Up lowers the row index and Left lowers the column, and the stick counts
                // once it passes 0.75 either way. A diagonal input moves on both axes at once.
                if (selectedKnotObject != null && Time.time - lastMovementTimeViaStick > 0.1f) {
                    int selectedKnotRowFlyWeight = selectedKnotRow;
                    int selectedKnotColFlyWeight = selectedKnotCol;

                    //Selecting row regards to y axis -> vertical selected knot movement
                    if (Player.Instance.GetInputAction("Move Up") || (Player.Instance.GetInputAxis("UIVertical")) > 0.75f) {
                        selectedKnotRowFlyWeight--;
                    } else if (Player.Instance.GetInputAction("Move Down") || (Player.Instance.GetInputAxis("UIVertical")) < -0.75f) {
                        selectedKnotRowFlyWeight++;
                    }

                    //Selecting column regards to x axis -> horizontal selected knot movement
                    if (Player.Instance.GetInputAction("Move Left") || (Player.Instance.GetInputAxis("UIHorizontal")) < -0.75f) {
                        selectedKnotColFlyWeight--;
                    } else if (Player.Instance.GetInputAction("Move Right") || (Player.Instance.GetInputAxis("UIHorizontal")) > 0.75f) {
                        selectedKnotColFlyWeight++;
                    }

                    if (selectedKnotColFlyWeight != selectedKnotCol || selectedKnotRowFlyWeight != selectedKnotRow) {
                        // This checks only the column arrays' bounds, not fields, so the cursor
                        // can land on a -1 cell. FieldClicked ignores such a cell, and
                        // HighlightAffectedKnots hides the hint cubes for it.
                        if (IsValidKnotCoord(selectedKnotRowFlyWeight, selectedKnotColFlyWeight)) {
                            GameObject foundKnotObj = FindKnot(selectedKnotRowFlyWeight, selectedKnotColFlyWeight);
                            if (foundKnotObj != null) {
                                selectedKnotObject = foundKnotObj;
                                selectedKnotCol = selectedKnotColFlyWeight;
                                selectedKnotRow = selectedKnotRowFlyWeight;
                                lastMovementTimeViaStick = Time.time;
                            }
                        }
                    }

                }

                if (selectedKnotObject != null) {
                    if (Player.Instance.GetInputAction("Use") || Player.Instance.GetInputAction("OK")) {
                        FieldClicked(selectedKnotRow, selectedKnotCol);

                    }
                }

                if (selectedKnotObject != null && GameManager.Instance.IsFullscreenPuzzleHintOn) {
                    HighlightAffectedKnots(selectedKnotRow, selectedKnotCol);
                } else {
                    HideKnotHintCubes();
                }
            }
        }
    }

    private bool IsThereAnyControllerInput() {
        return Player.Instance.IsAnyControllerButtonDown() || Player.Instance.IsAnyControllerMoveInput();
    }

    private int IndexOfKnot(GameObject[] columnOfKnots, GameObject selectedKnot) {
        for (int i = 0; i < columnOfKnots.Length; i++) {
            if (columnOfKnots[i] == selectedKnot) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Toggles the clicked knot after a 0.1 s tween delay, and one knot in each neighbouring column
    /// after a 1.1 s delay. The neighbour is at row r - 1; when r is 0 or that cell is -1, the code
    /// falls back to the column's lowest valid row. For example, in MirrorWorld01 clicking (2, 3)
    /// turns fields[2,3] from 1 to 0 and fields[1,2] and fields[1,4] from 0 to 1, a net gain of one
    /// knot.
    /// </summary>
    private void FieldClicked(int r, int c) {
        if (fields[r, c] != -1) {

            isKnotsChanging = true;
            knotAudio1.PlayDelayed(0.35f);

            ChangeFieldState(r, c, false);

            bool delayedSoundNeeded = false;

            //Если он не с левого края - должно измениться поле с левой стороны напротив него
            if (c > 0) {
                int rightCol = c - 1;
                // Example: clicking (0, 1) in MirrorWorld01 gives row -1, which triggers the
                // fallback; FindTheLastValidRowIdxInColumn(0) returns 1, so fields[1,0] is
                // toggled.
                int foundLastValidRowInOppCol = r - 1; //idx -1 means last row idx looked at is 0, because there is no row idx -1.
                if (foundLastValidRowInOppCol < 0 || fields[foundLastValidRowInOppCol, rightCol] == -1) {
                    // If the whole column is -1, this returns -1, which ChangeFieldState ignores.
                    foundLastValidRowInOppCol = FindTheLastValidRowIdxInColumn(rightCol);
                }

                ChangeFieldState(foundLastValidRowInOppCol, rightCol, true);  //Toggle knot state in the opposite column
                delayedSoundNeeded = true;
            }
            //Если он не с правого края - должно измениться поле с правой стороны напротив него
            if (c < 8) {
                int leftCol = c + 1;
                int foundLastValidRowInOppCol = r - 1; //idx -1 means last row idx looked at is 0, because there is no row idx -1.
                if (foundLastValidRowInOppCol < 0 || fields[foundLastValidRowInOppCol, leftCol] == -1) {
                    foundLastValidRowInOppCol = FindTheLastValidRowIdxInColumn(leftCol);
                }

                ChangeFieldState(foundLastValidRowInOppCol, leftCol, true); //Toggle knot state in the opposite column
                delayedSoundNeeded = true;
            }


            // Every column from 0 to 8 has at least one neighbour, so this is true for any click.
            if (delayedSoundNeeded) {
                knotAudio2.PlayDelayed(1.45f);
            }

            // SuperInvoke runs the unlock 2 s later (1 s if no neighbour was toggled), so input
            // stays locked until the delayed tweens (1.1 s delay plus 1 s) are nearly done.
            SuperInvoke.Run(() => {
                isKnotsChanging = false;
                CheckIfSolved();
            }, delayedSoundNeeded ? 2 : 1);
        }
    }

    /// <summary>
    /// Shows where FieldClicked would toggle, using the same row r - 1 and fallback rules, without
    /// changing fields. knotHintCube1 marks column c - 1 and knotHintCube2 marks column c + 1, both
    /// at raised-knot height.
    /// </summary>
    private void HighlightAffectedKnots(int r, int c) {
        if (fields[r, c] != -1) {
            if (c > 0) {
                int rightCol = c - 1;
                int foundLastValidRowInOppCol = r - 1;
                if (foundLastValidRowInOppCol < 0 || fields[foundLastValidRowInOppCol, rightCol] == -1) {
                    foundLastValidRowInOppCol = FindTheLastValidRowIdxInColumn(rightCol);
                }

                GameObject foundKnot = FindKnot(foundLastValidRowInOppCol, rightCol);
                if (foundKnot != null) {
                    knotHintCube1.SetActive(true);
                    knotHintCube1.transform.position = new Vector3(foundKnot.transform.position.x, enabledKnotObjectY, foundKnot.transform.position.z);
                }

            }
            if (c < 8) {
                int leftCol = c + 1;
                int foundLastValidRowInOppCol = r - 1;
                if (foundLastValidRowInOppCol < 0 || fields[foundLastValidRowInOppCol, leftCol] == -1) {
                    foundLastValidRowInOppCol = FindTheLastValidRowIdxInColumn(leftCol);
                }

                GameObject foundKnot = FindKnot(foundLastValidRowInOppCol, leftCol);
                if (foundKnot != null) {
                    knotHintCube2.SetActive(true);
                    knotHintCube2.transform.position = new Vector3(foundKnot.transform.position.x, enabledKnotObjectY, foundKnot.transform.position.z);
                }
            }
        } else {
            HideKnotHintCubes();
        }
    }

    private void HideKnotHintCubes() {
        knotHintCube1.SetActive(false);
        knotHintCube2.SetActive(false);
    }

    private void SetSelectedKnotMarker() {
        if (selectedKnotObject != null) {
            selectedKnotMarker.SetActive(true);
            selectedKnotMarker.transform.position = selectedKnotObject.transform.position;
        } else {
            selectedKnotMarker.SetActive(false);
        }
    }

    /// <summary>
    /// Narration plays only when the count was already above the start and rises again. For
    /// example, with initKnotCount 7, going from 8 to 9 knots plays it, but going from 7 to 8 does
    /// not. Zero raised knots ends the puzzle, turns off input and raises puzzleSolved.
    /// </summary>
    private void CheckIfSolved() {
        int knotCount = CountKnots();

        if (knotCount > 0) {
            if (lastKnotCount > initKnotCount) {
                if (knotCount > lastKnotCount) {
                    SceneBase currScene = Player.Instance.GetCurrentScene;
                    currScene.PlayNarration("IShouldClearTheKnotsNotTieNewOnes");
                }
            }
            lastKnotCount = knotCount;
        } else {
            Debug.Log("Knotpuzzle is solved!");
            solvedEffect.Play();
            IsActive = false;
            if (puzzleSolved != null) {
                puzzleSolved();
            }
        }
    }

    /// <summary>
    /// Counts cells equal to 1 across the whole 9x9 board; -1 and 0 cells are not counted.
    /// </summary>
    private int CountKnots() {
        int knotCount = 0;
        for (int r = 0; r < 9; r++) {
            for (int c = 0; c < 9; c++) {
                if (fields[r, c] == 1) {
                    knotCount++;
                }
            }
        }
        return knotCount;
    }

    /// <summary>
    /// Scans from row 8 upward and returns the highest row index whose cell is not -1, or -1 when
    /// the whole column has no slots.
    /// </summary>
    private int FindTheLastValidRowIdxInColumn(int columnIdx) {
        for (int i = 8; i > -1; i--) {
            if (fields[i, columnIdx] != -1) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Negative coordinates come from FindTheLastValidRowIdxInColumn on a column with no slots. A
    /// -1 cell falls through both branches and stays unchanged, and delayed only chooses the tween
    /// delay.
    /// </summary>
    private void ChangeFieldState(int row, int column, bool delayed) {

        if (row < 0 || column < 0) {
            return;
        }

        if (fields[row, column] == 0) {
            fields[row, column] = 1;
            EnableKnot(row, column, delayed);
        } else if (fields[row, column] == 1) {
            fields[row, column] = 0;
            DisableKnot(row, column, delayed);
        }
    }

    /// <summary>
    /// The tween takes 1 s after a delay of 1.1 s for neighbour toggles or 0.1 s for the clicked
    /// knot; EnableKnot and DisableKnot both skip a missing object.
    /// </summary>
    private void EnableKnot(int row, int column, bool delayed) {
        GameObject knotObj = FindKnot(row, column);
        if (knotObj != null) {
            LeanTween.moveY(knotObj, enabledKnotObjectY, 1f).setDelay(delayed ? 1.1f : 0.1f);
        }
    }

    private void DisableKnot(int row, int column, bool delayed) {
        GameObject knotObj = FindKnot(row, column);
        if (knotObj != null) {
            LeanTween.moveY(knotObj, disableKnotObjectY, 1f).setDelay(delayed ? 1.1f : 0.1f);
        }
    }

    /// <summary>
    /// Returns null outside the column arrays' bounds instead of indexing past them.
    /// </summary>
    private GameObject FindKnot(int row, int column) {
        if (IsValidKnotCoord(row, column)) {
            return columnsOfKnots[column][row];
        }
        return null;
    }

    /// <summary>
    /// Checks only the list and array bounds, so a -1 cell inside them still counts as valid here.
    /// </summary>
    private bool IsValidKnotCoord(int row, int column) {
        if (row > -1 && column > -1) {
            if (columnsOfKnots.Count > column) {
                return columnsOfKnots[column].Length > row;
            }
        }
        return false;
    }

}
