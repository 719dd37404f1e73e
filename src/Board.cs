using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Builds the current level from its file in Resources/Levels, lights it, takes the player's moves
/// from the pieces and the toolbar (recording each for undo), tells the Tutorial of each, and leads
/// the end of the level through the GameCanvas panels and ApplicationModel.
/// </summary>
public class Board : MonoBehaviour
{
    public GameObject fieldPrefab;
    public GameObject minePrefab;
    public GameObject stayAliverPrefab;
    public GameObject starPrefab;
    public GameObject gatePrefab;
    /// <summary>
    /// One prefab a DetonatorType, in the enum's order.
    /// </summary>
    public List<GameObject> detonatorPrefabs;
    public ToolbarScript toolbar;
    public Tutorial tutorial;

    public float cellWidth = 1;
    public float cellHeight = 1;
    /// <summary>
    /// Seconds of light delay a step away from where the light began.
    /// </summary>
    public float lightStepDelay = 0.15f;
    /// <summary>
    /// The camera's half height never goes below this, so that the toolbar stays in view.
    /// </summary>
    public float minCameraSize = 3.5f;
    public float cameraBorder = 1;
    /// <summary>
    /// How far a detonator's rotators stand from its centre, in cells.
    /// </summary>
    public float rotatorDistance = 0.4f;

    // Up, Right, Down, Left (as Directions orders them), then the four diagonals, as x, y pairs.
    private static readonly int[] Straight = { 0, -1, 1, 0, 0, 1, -1, 0 };
    private static readonly int[] Diagonal = { 1, -1, 1, 1, -1, 1, -1, -1 };

    private ApplicationModel applicationModel;
    private GameCanvas gameCanvas;
    private UndoManager undoManager;

    // [layer, x, y]: layer 0 holds the piece standing on the cell, layer 1 its field (null for a hole).
    private BoardPiece[,,] pieces = new BoardPiece[2, 0, 0];
    private int width, height;

    private DetonatorScript selected;
    private bool levelHasKey;
    private bool tutorialRunning;
    private bool withoutUndoOrRestart;
    private bool checkWin;
    private bool destroying;
    private bool piecesFreezed, rotatorsFreezed;
    private int lockCount;

    void Start()
    {
        applicationModel = FindObjectOfType<ApplicationModel>();
        gameCanvas = applicationModel.gameCanvas;
        gameCanvas.SetBoard(this);

        StartLevel();
    }

    private void StartLevel()
    {
        foreach (BoardPiece piece in pieces)
        {
            if (piece)
            {
                Destroy(piece.gameObject);
            }
        }
        CloseAllPanels();
        tutorial.DestroyTutorial();
        applicationModel.StopAllSounds();
        applicationModel.ClearStageCompleteMessagesFlags();

        Select(null);
        withoutUndoOrRestart = true;
        checkWin = false;
        piecesFreezed = false;
        rotatorsFreezed = false;
        lockCount = 0;
        undoManager = new UndoManager(this, toolbar);

        string levelName = applicationModel.GetCurrentLevelName();
        TextAsset levelFile = (TextAsset)Resources.Load("Levels/" + levelName);
        List<string> lines = new List<string>();
        foreach (string line in levelFile.text.Split('\n'))
        {
            if (line.Trim().Length > 0)
            {
                lines.Add(line.Trim());
            }
        }

        height = lines.Count - 1;
        width = lines[1].Split(' ').Length;
        pieces = new BoardPiece[2, width, height];
        for (int y = 0; y < height; y++)
        {
            string[] cells = lines[y + 1].Split(' ');
            for (int x = 0; x < width; x++)
            {
                BuildCell(x, y, (BoardPieceCharSignature)cells[x][0], (BoardPieceCharSignature)cells[x][1]);
            }
        }

        string[] toolbarLine = lines[0].Split(' ');
        int[] counts = new int[(int)DetonatorType.DetonatorTypesCount];
        for (int n = 0; n < counts.Length; n++)
        {
            counts[n] = int.Parse(toolbarLine[n + 1]);
        }
        toolbar.Init(this, counts);

        int stage = applicationModel.GetCurrentStage();
        bool tutorialStage = applicationModel.IsCurrentStageTutorial();
        levelHasKey = !tutorialStage && applicationModel.GetLevelDataOfCurrentStage(applicationModel.GetCurrentLevel()).levelHasKey;

        GameCamera gameCamera = FindObjectOfType<Game>().GetCamera();
        gameCamera.transform.position = new Vector3(transform.position.x, transform.position.y, gameCamera.transform.position.z);
        gameCamera.SetSize(Mathf.Max(height * cellHeight * 0.5f + cameraBorder, minCameraSize));
        gameCamera.UpdateBackgroundPosition();

        gameCanvas.gamePanel.SetActive(true);
        gameCanvas.labelsPanel.SetActive(true);
        SetGameButtonsVisible(true);
        gameCanvas.stageText.text = LanguageManager.Instance.GetTextValue(applicationModel.stagesNames[stage - 1]);
        gameCanvas.levelName.SetLevelName(stage, tutorialStage, applicationModel.GetCurrentLevel(), applicationModel.GetTutorialsCount(stage));
        gameCanvas.levelName.StartShowing();

        // Permissive, as Tutorial.TurnOff leaves them: the first tutorial of a game starts from here.
        Control.allowDetonatorClicking = true;
        Control.allowToolbarClicking = true;
        Control.allowDragAndDrop = true;
        Control.allowRotation = true;
        Control.detonatorsRotatorsLocked = false;
        Control.detonatorsRotatorsDisabled = false;

        tutorialRunning = false;
        if (tutorialStage)
        {
            tutorial.StartTutorial(levelName);
            foreach (MonoBehaviour script in tutorial.tutorials)
            {
                tutorialRunning |= ((TutorialScript)script).GetName() == levelName;
            }
        }
        // A script leads its tutorial step by step, and an undo would leave it waiting for a move made.
        if (tutorialRunning)
        {
            undoManager.Lock();
        }

        string storyKey = "STORY_" + levelName;
        if (LanguageManager.Instance.GetTextValue(storyKey) != null)
        {
            gameCanvas.storyPanel.SetActive(true);
            gameCanvas.storyPlayButton.SetActive(true);
            gameCanvas.storyAvatarText.key = storyKey;
            gameCanvas.storyAvatarText.UpdateText(LanguageManager.Instance);
            gameCanvas.storyAvatar.SetBool("visible", true);
            applicationModel.PlayVoiceOfGivenPanel(gameCanvas.storyPanel);
            FreezeLevel(true, true);
            if (tutorialRunning)
            {
                tutorial.HideTutorial();
            }
        }

        UpdateLights(true, true);
    }

    private void BuildCell(int x, int y, BoardPieceCharSignature floor, BoardPieceCharSignature piece)
    {
        if (floor == BoardPieceCharSignature.Hole)
        {
            return;
        }

        EmptyFieldScript field = (EmptyFieldScript)CreatePiece(fieldPrefab);
        SetPiece(1, x, y, field);
        field.SetStartingField(floor == BoardPieceCharSignature.StartingField);

        switch (piece)
        {
            case BoardPieceCharSignature.Mine: SetPiece(0, x, y, CreatePiece(minePrefab)); break;
            case BoardPieceCharSignature.StayAliver: SetPiece(0, x, y, CreatePiece(stayAliverPrefab)); break;
            case BoardPieceCharSignature.Star: SetPiece(0, x, y, CreatePiece(starPrefab)); break;
            case BoardPieceCharSignature.GateLeft:
            case BoardPieceCharSignature.GateRight:
            case BoardPieceCharSignature.GateUp:
            case BoardPieceCharSignature.GateDown:
                GateScript gate = (GateScript)CreatePiece(gatePrefab);
                gate.SetDirection(piece);
                SetPiece(0, x, y, gate);
                break;
            case BoardPieceCharSignature.CrossDetonator: PlaceNewDetonator(DetonatorType.CrossDetonator, Directions.Undefined, x, y); break;
            case BoardPieceCharSignature.StarDetonator: PlaceNewDetonator(DetonatorType.StarDetonator, Directions.Undefined, x, y); break;
            case BoardPieceCharSignature.CircleDetonator: PlaceNewDetonator(DetonatorType.CircleDetonator, Directions.Undefined, x, y); break;
            case BoardPieceCharSignature.ArrowUp: PlaceNewDetonator(DetonatorType.ArrowDetonator, Directions.Up, x, y); break;
            case BoardPieceCharSignature.ArrowRight: PlaceNewDetonator(DetonatorType.ArrowDetonator, Directions.Right, x, y); break;
            case BoardPieceCharSignature.ArrowDown: PlaceNewDetonator(DetonatorType.ArrowDetonator, Directions.Down, x, y); break;
            case BoardPieceCharSignature.ArrowLeft: PlaceNewDetonator(DetonatorType.ArrowDetonator, Directions.Left, x, y); break;
            case BoardPieceCharSignature.MirrorCrossDetonator: PlaceNewDetonator(DetonatorType.MirrorCrossDetonator, Directions.Undefined, x, y); break;
            case BoardPieceCharSignature.MirrorStarDetonator: PlaceNewDetonator(DetonatorType.MirrorStarDetonator, Directions.Undefined, x, y); break;
            case BoardPieceCharSignature.MirrorCircleDetonator: PlaceNewDetonator(DetonatorType.MirrorCircleDetonator, Directions.Undefined, x, y); break;
            case BoardPieceCharSignature.MirrorArrowUp: PlaceNewDetonator(DetonatorType.MirrorArrowDetonator, Directions.Up, x, y); break;
            case BoardPieceCharSignature.MirrorArrowRight: PlaceNewDetonator(DetonatorType.MirrorArrowDetonator, Directions.Right, x, y); break;
            case BoardPieceCharSignature.MirrorArrowDown: PlaceNewDetonator(DetonatorType.MirrorArrowDetonator, Directions.Down, x, y); break;
            case BoardPieceCharSignature.MirrorArrowLeft: PlaceNewDetonator(DetonatorType.MirrorArrowDetonator, Directions.Left, x, y); break;
        }
    }

    private void PlaceNewDetonator(DetonatorType type, Directions direction, int x, int y)
    {
        DetonatorScript detonator = CreateDetonator(type);
        detonator.SetDirection(direction);
        PlaceDetonator(detonator, x, y);
    }

    private BoardPiece CreatePiece(GameObject prefab)
    {
        BoardPiece piece = Instantiate(prefab, transform).GetComponent<BoardPiece>();
        piece.parent = this;
        piece.applicationModel = applicationModel;
        return piece;
    }

    /// <summary>
    /// A new detonator for the board; an arrow type points Up.
    /// </summary>
    public DetonatorScript CreateDetonator(DetonatorType type)
    {
        DetonatorScript detonator = (DetonatorScript)CreatePiece(detonatorPrefabs[(int)type]);
        detonator.holderType = BoardPieceHolderType.BOARD;
        detonator.SetDirection(detonator.IsArrow() ? Directions.Up : Directions.Undefined);
        return detonator;
    }

    private void SetPiece(int layer, int x, int y, BoardPiece piece)
    {
        pieces[layer, x, y] = piece;
        if (piece)
        {
            piece.posX = x;
            piece.posY = y;
            Vector2 position = GetPiecePosition(x, y);
            // The piece stands in front of its field.
            piece.transform.position = new Vector3(position.x, position.y, layer - 1);
            piece.freezed = piecesFreezed || lockCount > 0;
        }
    }

    public BoardPiece GetBoardPiece(int layer, int x, int y)
    {
        return pieces[layer, x, y];
    }

    public Vector2 GetPiecePosition(int x, int y)
    {
        return new Vector2(transform.position.x + (x - (width - 1) * 0.5f) * cellWidth, transform.position.y + ((height - 1) * 0.5f - y) * cellHeight);
    }

    /// <summary>
    /// Where the rotator of that direction stands around an arrow on the cell (the tutorial points at
    /// it before the arrow is there): in world space, or else relative to the board.
    /// </summary>
    public Vector2 GetCircleOnArrowOnTheBoardCell(int x, int y, Directions direction, bool world)
    {
        int n = ((int)direction - 1) * 2;
        Vector2 position = GetPiecePosition(x, y) + new Vector2(Straight[n] * cellWidth, -Straight[n + 1] * cellHeight) * rotatorDistance;
        return world ? position : position - (Vector2)transform.position;
    }

    private bool GetCellAt(Vector2 point, out int x, out int y)
    {
        Vector2 first = GetPiecePosition(0, 0);
        x = Mathf.RoundToInt((point.x - first.x) / cellWidth);
        y = Mathf.RoundToInt((first.y - point.y) / cellHeight);
        return x >= 0 && y >= 0 && x < width && y < height && pieces[1, x, y];
    }

    private bool CanHoldDetonator(int x, int y)
    {
        return !pieces[0, x, y] || pieces[0, x, y].GetBoardPieceType() == BoardPieceType.Detonator;
    }

    #region Light

    /// <summary>
    /// The rules of light:
    /// 1. A starting field is always lit. A piece standing on a lit cell is lit.
    /// 2. A lit detonator sends light: a cross along the four straight directions, a star along the
    ///    four diagonals, an arrow along its one direction; a beam lights each cell it crosses and
    ///    stops at the first cell holding a piece, which it lights; it passes over a hole unlit and
    ///    ends at the edge. A circle lights the eight cells around it. A mirror type does what its
    ///    base type does in the opposite directions.
    /// 3. A gate is lit by light that reaches it and lets a beam on only when the beam runs the way
    ///    the gate faces.
    /// 4. Lit detonators light further, until nothing more lights. A piece newly lit waits
    ///    lightStepDelay for each step from where its light began (a cell crossed, or a circle's
    ///    ring), unless immediately.
    /// The end of the level is checked when a piece's light changed, unless skipWinCheck (a level as
    /// it starts).
    /// </summary>
    public void UpdateLights(bool immediately, bool skipWinCheck)
    {
        // The fewest steps from a starting field to each cell, -1 while unlit.
        int[,] steps = new int[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                EmptyFieldScript field = (EmptyFieldScript)pieces[1, x, y];
                steps[x, y] = field && field.IsStartingField() ? 0 : -1;
            }
        }

        for (bool changed = true; changed; )
        {
            changed = false;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    DetonatorScript detonator = pieces[0, x, y] as DetonatorScript;
                    if (steps[x, y] >= 0 && detonator)
                    {
                        changed |= SendLight(steps, detonator);
                    }
                }
            }
        }

        bool lightChanged = false;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                for (int layer = 0; layer < 2; layer++)
                {
                    BoardPiece piece = pieces[layer, x, y];
                    bool lit = steps[x, y] >= 0;
                    if (piece && piece.lighten != lit)
                    {
                        piece.lightenAnimationDelayTimeLeft = lit && !immediately ? steps[x, y] * lightStepDelay : 0;
                        piece.lighten = lit;
                        lightChanged = true;
                    }
                }
            }
        }

        checkWin |= lightChanged && !skipWinCheck;
    }

    private bool SendLight(int[,] steps, DetonatorScript detonator)
    {
        int x = detonator.posX, y = detonator.posY;
        // The mirror types follow their base types by four in DetonatorType.
        DetonatorType baseType = (DetonatorType)((int)detonator.detonatorType % 4);
        int sign = baseType == detonator.detonatorType ? 1 : -1;
        bool changed = false;

        if (baseType == DetonatorType.ArrowDetonator)
        {
            int n = ((int)detonator.direction - 1) * 2;
            return Beam(steps, x, y, sign * Straight[n], sign * Straight[n + 1]);
        }

        for (int n = 0; n < 8; n += 2)
        {
            if (baseType == DetonatorType.CircleDetonator)
            {
                changed |= LightCell(steps, x + Straight[n], y + Straight[n + 1], steps[x, y] + 1);
                changed |= LightCell(steps, x + Diagonal[n], y + Diagonal[n + 1], steps[x, y] + 1);
            }
            else
            {
                int[] beams = baseType == DetonatorType.CrossDetonator ? Straight : Diagonal;
                changed |= Beam(steps, x, y, sign * beams[n], sign * beams[n + 1]);
            }
        }
        return changed;
    }

    private bool Beam(int[,] steps, int x, int y, int dx, int dy)
    {
        bool changed = false;
        int step = steps[x, y];
        for (x += dx, y += dy, step++; x >= 0 && y >= 0 && x < width && y < height; x += dx, y += dy, step++)
        {
            changed |= LightCell(steps, x, y, step);

            GateScript gate = pieces[0, x, y] as GateScript;
            if (pieces[0, x, y] && !(gate && Straight[((int)gate.GetGateDirection() - 1) * 2] == dx && Straight[((int)gate.GetGateDirection() - 1) * 2 + 1] == dy))
            {
                break;
            }
        }
        return changed;
    }

    private bool LightCell(int[,] steps, int x, int y, int step)
    {
        if (x < 0 || y < 0 || x >= width || y >= height || (steps[x, y] >= 0 && steps[x, y] <= step))
        {
            return false;
        }
        steps[x, y] = step;
        return true;
    }

    public void OnFieldLightenUp(int x, int y)
    {
        tutorial.FieldLightenUp(x, y);
    }

    /// <summary>
    /// After a change, once no piece waits for its light: won when every mine is lit and no
    /// stay-aliver is; in a level with a key the bonus needs a star lit as well.
    /// </summary>
    void Update()
    {
        if (!checkWin)
        {
            return;
        }

        bool won = true, starLit = false;
        foreach (BoardPiece piece in pieces)
        {
            if (!piece)
            {
                continue;
            }
            if (piece.IsAnimationWaiting())
            {
                return;
            }
            BoardPieceType type = piece.GetBoardPieceType();
            won &= (type != BoardPieceType.Mine || piece.IsLighten()) && (type != BoardPieceType.StayAliver || !piece.IsLighten());
            starLit |= type == BoardPieceType.Star && piece.IsLighten();
        }
        checkWin = false;

        if (won && levelHasKey && !starLit)
        {
            FreezeLevel(true, true);
            ShowPanel(gameCanvas.nextLevelQuestionPanel);
        }
        else if (won)
        {
            CompleteLevel(levelHasKey);
        }
    }

    #endregion

    #region Moves

    private void Select(DetonatorScript detonator)
    {
        if (selected)
        {
            selected.SetSelected(false);
            if (selected.holderType == BoardPieceHolderType.TOOLBAR)
            {
                tutorial.DetonatorInToolbarStopBlinking(selected.detonatorType);
            }
            else
            {
                tutorial.DetonatorOnBoardStopBlinking(selected.detonatorType, selected.posX, selected.posY);
            }
        }

        selected = detonator;
        if (detonator)
        {
            detonator.SetSelected(true);
            if (detonator.holderType == BoardPieceHolderType.TOOLBAR)
            {
                tutorial.DetonatorInToolbarStartBlinking(detonator.detonatorType);
            }
            else
            {
                tutorial.DetonatorOnBoardStartBlinking(detonator.detonatorType, detonator.posX, detonator.posY);
            }
        }
    }

    /// <summary>
    /// A tap on a toolbar slot selects it (again: deselects); on a board detonator, it takes the
    /// selected slot's detonator in its place, or else selects it.
    /// </summary>
    public void DetonatorClicked(DetonatorScript detonator)
    {
        if (detonator.holderType == BoardPieceHolderType.TOOLBAR)
        {
            if (Control.allowToolbarClicking && toolbar.GetCount(detonator.detonatorType) > 0)
            {
                Select(selected == detonator ? null : detonator);
            }
        }
        else if (selected && selected.holderType == BoardPieceHolderType.TOOLBAR)
        {
            EmptyFieldClicked((EmptyFieldScript)pieces[1, detonator.posX, detonator.posY], null);
            UpdateLights(false, false);
        }
        else if (Control.allowDetonatorClicking)
        {
            Select(selected == detonator ? null : detonator);
        }
    }

    /// <summary>
    /// With a detonator given (an undo), it stands on the field. Otherwise a tap: the selected
    /// toolbar slot puts one there, unless the tutorial refuses; with no slot selected the tap
    /// deselects.
    /// </summary>
    public void EmptyFieldClicked(EmptyFieldScript field, DetonatorScript detonator)
    {
        int x = field.posX, y = field.posY;
        if (detonator)
        {
            PlaceDetonator(detonator, x, y);
        }
        else if (!selected || selected.holderType == BoardPieceHolderType.BOARD)
        {
            Select(null);
        }
        else if (CanHoldDetonator(x, y) && tutorial.EmptyFieldClicked(x, y))
        {
            PutFromToolbar(selected.detonatorType, x, y);
        }
    }

    /// <summary>
    /// One detonator from the toolbar onto the cell; a detonator standing there goes back to the
    /// toolbar.
    /// </summary>
    private void PutFromToolbar(DetonatorType type, int x, int y)
    {
        Select(null);
        DetonatorScript replaced = RetrieveDetonator(x, y);
        DetonatorScript detonator = toolbar.RetrieveDetonator(type, true);
        BoardMove move = new BoardMove { moveType = BoardMove.BoardMoveType.MOVE_TOOLBAR_TO_BOARD, toX = x, toY = y };
        if (replaced)
        {
            move.moveType = BoardMove.BoardMoveType.MOVE_TOOLBAR_TO_BOARD_REPLACE;
            move.toSlot = replaced.detonatorType;
            move.toDirection = replaced.direction;
            toolbar.AddDetonator(replaced, false, false);
        }
        PlaceDetonator(detonator, x, y);
        undoManager.AddMove(move);
    }

    private void PlaceDetonator(DetonatorScript detonator, int x, int y)
    {
        detonator.holderType = BoardPieceHolderType.BOARD;
        SetPiece(0, x, y, detonator);
        tutorial.BoardFieldChanged(x, y, detonator);
    }

    public DetonatorScript RetrieveDetonator(int x, int y)
    {
        DetonatorScript detonator = (DetonatorScript)pieces[0, x, y];
        if (detonator && detonator == selected)
        {
            Select(null);
        }
        pieces[0, x, y] = null;
        tutorial.BoardFieldChanged(x, y, null);
        return detonator;
    }

    /// <summary>
    /// Swaps what stands on the two cells (either may be empty).
    /// </summary>
    public void Replace(int fromX, int fromY, int toX, int toY)
    {
        BoardPiece moved = pieces[0, fromX, fromY];
        SetPiece(0, fromX, fromY, pieces[0, toX, toY]);
        SetPiece(0, toX, toY, moved);
        tutorial.BoardFieldChanged(fromX, fromY, pieces[0, fromX, fromY] as DetonatorScript);
        tutorial.BoardFieldChanged(toX, toY, moved as DetonatorScript);
    }

    public void AddMove(BoardMove move)
    {
        undoManager.AddMove(move);
    }

    public void RotateDetonator(DetonatorScript detonator, Directions direction)
    {
        if (rotatorsFreezed || lockCount > 0 || !tutorial.Rotate(detonator.posX, detonator.posY, direction))
        {
            return;
        }

        undoManager.AddMove(new BoardMove { moveType = BoardMove.BoardMoveType.MOVE_ROTATE, fromX = detonator.posX, fromY = detonator.posY,
            fromDirection = detonator.direction, toDirection = direction });
        detonator.SetDirection(direction);
        Select(null);
        tutorial.BoardFieldChanged(detonator.posX, detonator.posY, detonator);
        UpdateLights(false, false);
    }

    /// <summary>
    /// False refuses the drag (an empty slot).
    /// </summary>
    public bool StartDragging(DetonatorScript detonator)
    {
        if (detonator.holderType == BoardPieceHolderType.TOOLBAR)
        {
            if (toolbar.GetCount(detonator.detonatorType) == 0)
            {
                return false;
            }
            tutorial.StartDraggingFromToolbar(detonator.detonatorType);
        }
        Select(null);
        return true;
    }

    /// <summary>
    /// The drop point is the mouse: a slot's detonator goes onto a field; a board detonator goes
    /// onto another field (swapping with a detonator there) or back into the toolbar.
    /// </summary>
    public void DetonatorDropped(DetonatorScript detonator)
    {
        Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        int x, y;
        bool onField = GetCellAt(point, out x, out y) && CanHoldDetonator(x, y);
        DetonatorType type = detonator.detonatorType;

        if (detonator.holderType == BoardPieceHolderType.TOOLBAR)
        {
            if (onField && tutorial.DraggedFromToolbarToBoard(type, x, y))
            {
                PutFromToolbar(type, x, y);
            }
            else
            {
                tutorial.CancelDraggingFromToolbar(type);
            }
        }
        else if (toolbar.IsOver(point))
        {
            RetrieveDetonator(detonator.posX, detonator.posY);
            toolbar.AddDetonator(detonator, true, true);
        }
        else if (onField && pieces[0, x, y] != detonator
            && tutorial.DetonatorEnterOnBoardField(detonator.posX, detonator.posY, type, detonator.direction, x, y))
        {
            undoManager.AddMove(new BoardMove { moveType = BoardMove.BoardMoveType.MOVE_BOARD_TO_BOARD, fromX = detonator.posX, fromY = detonator.posY, toX = x, toY = y });
            Replace(detonator.posX, detonator.posY, x, y);
        }

        UpdateLights(false, false);
    }

    public void UndoButtonPressed()
    {
        if (piecesFreezed || lockCount > 0 || undoManager.GetMovesCount() == 0)
        {
            return;
        }
        Select(null);
        undoManager.Undo();
        withoutUndoOrRestart = false;
    }

    /// <summary>
    /// restart: the player's restart during the level, after which it no longer counts as played
    /// without undo or restart; false plays it again from a summary.
    /// </summary>
    public void ResetLevel(bool restart)
    {
        StartLevel();
        withoutUndoOrRestart = !restart;
    }

    /// <summary>
    /// Two kinds of freezing that do not end each other: the tutorial's (levelLock false) freezes the
    /// pieces, and the rotators withRotators; the board's own lock (levelLock true: a panel, the
    /// story, the audio panel, a finished level) counts its calls and freezes the toolbar too.
    /// </summary>
    public void FreezeLevel(bool withRotators, bool levelLock)
    {
        SetFreezed(true, withRotators, levelLock);
    }

    public void UnfreezeLevel(bool withRotators, bool levelLock)
    {
        SetFreezed(false, withRotators, levelLock);
    }

    private void SetFreezed(bool freeze, bool withRotators, bool levelLock)
    {
        if (levelLock)
        {
            // A restart clears the count, so a later unlock of an earlier lock stops at zero.
            lockCount = Mathf.Max(0, lockCount + (freeze ? 1 : -1));
            if (freeze)
            {
                toolbar.Freeze(true);
            }
            else if (lockCount == 0)
            {
                toolbar.Unfreeze(true);
            }
        }
        else
        {
            piecesFreezed = freeze;
            if (withRotators)
            {
                rotatorsFreezed = freeze;
            }
        }

        foreach (BoardPiece piece in pieces)
        {
            if (piece)
            {
                piece.freezed = piecesFreezed || lockCount > 0;
            }
        }
    }

    #endregion

    #region End of level and panels

    private void CompleteLevel(bool withKey)
    {
        FreezeLevel(true, true);
        SetGameButtonsVisible(false);
        applicationModel.LevelComplete(withKey, withoutUndoOrRestart, false);
        tutorial.LevelComplete(withKey);

        // A tutorial's script leads on by itself (its play button calls NextLevel).
        if (tutorialRunning)
        {
            return;
        }

        // Both are asked, as each call clears its message.
        bool withAllKeys = applicationModel.IsStageCompleteWithBonusMessageToShow();
        bool stageComplete = applicationModel.IsStageCompletedMessageToShow();
        if (withAllKeys || stageComplete)
        {
            ShowPanel(withAllKeys ? gameCanvas.summaryAreaCompletedWithKeyPanel : gameCanvas.summaryAreaCompletedWithoutKeyPanel);
        }
        else
        {
            ShowPanel(withKey ? gameCanvas.summaryWithKeyPanel : gameCanvas.summaryWithoutKeyPanel);
        }
        SetNextLevelButtonsInteractable(true);

        if (applicationModel.IsKeyWinMessageToShow())
        {
            KeyCounter().Show();
        }
        if (applicationModel.IsRateMeMessageToShow())
        {
            ShowPanel(gameCanvas.rateMePanel);
        }
        if (applicationModel.IsStageUnlockMessageToShow() && !applicationModel.IsLastStage())
        {
            gameCanvas.newAreaNameText.key = applicationModel.GetNextStageName();
            gameCanvas.newAreaNameText.UpdateText(LanguageManager.Instance);
            ShowPanel(gameCanvas.newStageUnlockQuestion);
        }
    }

    public void AcceptWinWithoutBonusButtonClicked()
    {
        HidePanel(gameCanvas.nextLevelQuestionPanel);
        CompleteLevel(false);
    }

    public void ContinueLevelButtonClicked()
    {
        HidePanel(gameCanvas.nextLevelQuestionPanel);
        UnfreezeLevel(true, true);
    }

    public void NextLevel()
    {
        SetNextLevelButtonsInteractable(false);
        if (applicationModel.IncrementCurrentLevel())
        {
            StartLevel();
        }
    }

    public void UnlockNextSegmentQuestion(int keys)
    {
        gameCanvas.unlockSegmentText.values = new string[] { keys.ToString() };
        gameCanvas.unlockSegmentText.UpdateText(LanguageManager.Instance);
        gameCanvas.unlockSegmentPriceText.text = keys.ToString();
        ShowPanel(gameCanvas.unlockSegmentQuestion);
        KeyCounter().Show();
    }

    public void NotEnoughtKeysForNextSegment(int keys)
    {
        gameCanvas.notEnoughtKeysText.values = new string[] { keys.ToString() };
        gameCanvas.notEnoughtKeysText.UpdateText(LanguageManager.Instance);
        ShowPanel(gameCanvas.notEnoughtKeysMessage);
    }

    public void NextSegmentUnlockClicked()
    {
        HidePanel(gameCanvas.unlockSegmentQuestion);
        applicationModel.UnlockSegment(applicationModel.GetCurrentStage(), applicationModel.GetCurrentSegment() + 1);
        gameCanvas.newSegmentUnlockedAnimation.SetTrigger("show");
        NextLevel();
    }

    public void CompleteAreaWithKeysClicked()
    {
        CompleteArea();
    }

    public void CompleteAreaWithoutKeysClicked()
    {
        CompleteArea();
    }

    private void CompleteArea()
    {
        if (applicationModel.IsLastStage() && applicationModel.IsLastLevelInCurrentStage())
        {
            applicationModel.CloseGame(true);
        }
        else
        {
            applicationModel.GoToStageSelectFromGame();
        }
    }

    public void PlayerStayInThisStage()
    {
        HidePanel(gameCanvas.newStageUnlockQuestion);
    }

    public void SkipTutorialButtonClicked()
    {
        applicationModel.LevelComplete(false, withoutUndoOrRestart, true);
        NextLevel();
    }

    public void MainMenuClicked()
    {
        applicationModel.CloseGame(false);
    }

    public void StartDestroyingLevel()
    {
        destroying = true;
        FreezeLevel(true, true);
        CloseAllPanels();
        tutorial.DestroyTutorial();
        gameCanvas.gamePanel.SetActive(false);
        gameCanvas.labelsPanel.SetActive(false);
        foreach (BoardPiece piece in pieces)
        {
            if (piece)
            {
                Destroy(piece.gameObject);
            }
        }
    }

    /// <summary>
    /// True once the pieces that StartDestroyingLevel destroys are gone.
    /// </summary>
    public bool IsLevelDestroyed()
    {
        foreach (BoardPiece piece in pieces)
        {
            if (piece)
            {
                return false;
            }
        }
        return destroying;
    }

    public void SoundButtonClicked()
    {
        gameCanvas.audioPanel.SetActive(true);
        FreezeLevel(true, true);
        if (tutorialRunning)
        {
            tutorial.HideTutorial();
        }
        applicationModel.SetSoundButtonInteractive(false);
    }

    public void BackFromAudioPanelClicked()
    {
        gameCanvas.audioPanel.SetActive(false);
        UnfreezeLevel(true, true);
        if (tutorialRunning)
        {
            tutorial.ShowTutorial();
        }
        applicationModel.SetSoundButtonInteractive(true);
    }

    public void StoryPlayButtonPressed()
    {
        gameCanvas.storyAvatar.SetBool("visible", false);
        gameCanvas.storyPanel.SetActive(false);
        UnfreezeLevel(true, true);
        if (tutorialRunning)
        {
            tutorial.ShowTutorial();
        }
    }

    public void RateMeClose()
    {
        HidePanel(gameCanvas.rateMePanel);
    }

    public void CloseAllPanels()
    {
        foreach (Animator panel in Panels())
        {
            if (panel.gameObject.activeSelf)
            {
                HidePanel(panel);
            }
        }
        KeyCounter().Hide();
        gameCanvas.storyPanel.SetActive(false);
        gameCanvas.audioPanel.SetActive(false);
        applicationModel.SetSoundButtonInteractive(true);
    }

    /// <summary>
    /// Called when a panel's close animation ends: the hidden panels are switched off, and the
    /// overlay with the last of them.
    /// </summary>
    public void CloseInvisiblePanels()
    {
        bool anyVisible = false;
        foreach (Animator panel in Panels())
        {
            if (!panel.GetBool("visible"))
            {
                panel.gameObject.SetActive(false);
            }
            anyVisible |= panel.GetBool("visible");
        }
        gameCanvas.overlayPanel.SetActive(anyVisible);
    }

    private Animator[] Panels()
    {
        return new Animator[] { gameCanvas.nextLevelQuestionPanel, gameCanvas.summaryWithoutKeyPanel, gameCanvas.summaryWithKeyPanel,
            gameCanvas.summaryAreaCompletedWithoutKeyPanel, gameCanvas.summaryAreaCompletedWithKeyPanel, gameCanvas.unlockSegmentQuestion,
            gameCanvas.notEnoughtKeysMessage, gameCanvas.newStageUnlockQuestion, gameCanvas.rateMePanel };
    }

    private void ShowPanel(Animator panel)
    {
        gameCanvas.overlayPanel.SetActive(true);
        panel.gameObject.SetActive(true);
        panel.SetBool("visible", true);
        applicationModel.PlayVoiceOfGivenPanel(panel.gameObject);
    }

    private void HidePanel(Animator panel)
    {
        panel.SetBool("visible", false);
    }

    private void SetGameButtonsVisible(bool visible)
    {
        gameCanvas.menuButton.SetActive(visible);
        gameCanvas.restartButton.SetActive(visible);
        gameCanvas.undoButton.SetActive(visible);
        gameCanvas.skipTutorialButton.SetActive(visible && applicationModel.IsCurrentStageTutorial());
    }

    private void SetNextLevelButtonsInteractable(bool interactable)
    {
        gameCanvas.nextLevelWithBonusButton.interactable = interactable;
        gameCanvas.nextLevelWithoutBonusButton.interactable = interactable;
        gameCanvas.nextLevelWithBonusButtonMobile.interactable = interactable;
        gameCanvas.nextLevelWithoutBonusButtonMobile.interactable = interactable;
    }

    private KeyCounterScript KeyCounter()
    {
        return gameCanvas.keyPadObject.GetComponent<KeyCounterScript>();
    }

    #endregion
}
