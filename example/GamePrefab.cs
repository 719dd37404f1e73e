/*
 * Builds the "Game" prefab in code and returns its root. Build fills the Board with one prefab per
 * piece kind and one per detonator type, fills the toolbar with one slot per type, and links the
 * Tutorial to both. Private helpers create each object with Build.Asset or Build.Obj and attach
 * its components. Detonator does the rotator work for both the board's detonator prefabs and the
 * toolbar slots, so both carry the same four hidden rotators. The board and tutorial get the
 * toolbar reference only after all its slots exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "Game" prefab as Unity's editor would hold it: Game with its camera prefab, the Board with
/// a prefab for each piece, the toolbar with a slot for each detonator type (left of the board),
/// and the Tutorial with the two stage-1 tutorial scripts.
/// </summary>
public static class GamePrefab
{
    // Up, Right, Down, Left, as Directions numbers them from 1.
    static readonly string[] RotatorNames = { "Up", "Right", "Down", "Left" };
    /// <summary>
    /// Entry n goes with RotatorNames[n] and with Directions value n + 1; for example, index 1 is
    /// Right, 0.4 to the right of its detonator. A z of -0.5 puts each rotator toward the camera
    /// position set below.
    /// </summary>
    static readonly Vector3[] RotatorOffsets = { new Vector3(0f, 0.4f, -0.5f), new Vector3(0.4f, 0f, -0.5f), new Vector3(0f, -0.4f, -0.5f), new Vector3(-0.4f, 0f, -0.5f) };

    public static GameObject Build()
    {
        GameObject root = global::Build.Asset("Game");
        Game game = root.AddComponent<Game>();
        // Both camera fields point at one object, so either platform's camera field reaches the
        // same camera.
        game.gameCameraMobile = game.gameCameraPC = Camera();
        game.gameCameraPosition = new Vector3(0f, 0f, -10f);

        Board board = global::Build.Add<Board>("Board", root);
        // Each Piece prefab gets a SpriteRenderer, a BoxCollider, an Animator and its piece
        // script.
        board.fieldPrefab = Piece<EmptyFieldScript>("Field");
        board.minePrefab = Piece<MineScript>("Mine");
        board.starPrefab = Piece<StarScript>("Star");
        StayAliverScript stayAliver = Piece<StayAliverScript>("StayAliver").GetComponent<StayAliverScript>();
        // The HolyBlast child is created under the StayAliver before that prefab is stored, so it
        // is part of the prefab.
        stayAliver.lightenEffect = global::Build.Obj("HolyBlast", stayAliver.gameObject);
        board.stayAliverPrefab = stayAliver.gameObject;
        board.gatePrefab = Gate();
        board.detonatorPrefabs = new List<GameObject>();
        // The loop runs from the first type up to, but not including, DetonatorTypesCount, so
        // detonatorPrefabs[(int)type] is the prefab of that type.
        for (DetonatorType type = 0; type < DetonatorType.DetonatorTypesCount; type++)
        {
            board.detonatorPrefabs.Add(Detonator(type, global::Build.Asset(type.ToString())).gameObject);
        }

        ToolbarScript toolbar = global::Build.Add<ToolbarScript>("Toolbar", root);
        toolbar.slots = new List<DetonatorScript>();
        // Slots are added in type order, so BoardView's slots[(int)type] finds the slot of that
        // type.
        for (DetonatorType type = 0; type < DetonatorType.DetonatorTypesCount; type++)
        {
            toolbar.slots.Add(Slot(type, toolbar.gameObject));
        }
        board.toolbar = toolbar;

        Tutorial tutorial = global::Build.Add<Tutorial>("Tutorial", root);
        tutorial.board = board;
        tutorial.toolbar = toolbar;
        tutorial.circleSpeed = 0.5f;
        // Each tutorial script sits on a child named by its scriptName, and tutorials keeps the
        // order level1, level2.
        TutorialScript level1 = global::Build.Add<TutorialScript_Stage1_Level1>("tutorial_1_1", tutorial.gameObject);
        level1.scriptName = "tutorial_1_1";
        TutorialScript level2 = global::Build.Add<TutorialScript_Stage1_Level2>("tutorial_1_2", tutorial.gameObject);
        level2.scriptName = "tutorial_1_2";
        tutorial.tutorials = new List<MonoBehaviour> { level1, level2 };
        board.tutorial = tutorial;
        return root;
    }

    static GameObject Camera()
    {
        GameObject camera = global::Build.Asset("GameCamera");
        // The MainCamera tag lets Camera.main, which BoardView.ScreenPoint uses, find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameCamera gameCamera = camera.AddComponent<GameCamera>();
        gameCamera.skipAnimationAreaCollider = camera.AddComponent<BoxCollider>();
        // The ScreenCircleScript sits on the camera, where BoardView.Marked finds it by type.
        camera.AddComponent<ScreenCircleScript>();
        return camera;
    }

    static GameObject Piece<T>(string name) where T : BoardPiece
    {
        GameObject piece = global::Build.Asset(name);
        piece.AddComponent<SpriteRenderer>();
        piece.AddComponent<BoxCollider>();
        piece.AddComponent<Animator>();
        piece.AddComponent<T>();
        return piece;
    }

    /// <summary>
    /// A gate shows the child of its direction, each with its own Animator.
    /// </summary>
    static GameObject Gate()
    {
        // The gate root has no SpriteRenderer of its own; only its direction children draw.
        GameObject piece = global::Build.Asset("Gate");
        piece.AddComponent<BoxCollider>();
        GateScript gate = piece.AddComponent<GateScript>();
        gate.upObject = GateChild("Up", piece);
        gate.rightObject = GateChild("Right", piece);
        gate.downObject = GateChild("Down", piece);
        gate.leftObject = GateChild("Left", piece);
        return piece;
    }

    static GameObject GateChild(string name, GameObject parent)
    {
        // Each direction child starts inactive.
        GameObject child = global::Build.Obj(name, parent, false);
        child.AddComponent<SpriteRenderer>();
        child.AddComponent<Animator>();
        return child;
    }

    /// <summary>
    /// A detonator on the given object, with its four rotators (hidden until the board shows them).
    /// </summary>
    static DetonatorScript Detonator(DetonatorType type, GameObject piece)
    {
        piece.AddComponent<SpriteRenderer>();
        piece.AddComponent<BoxCollider>();
        piece.AddComponent<Animator>();
        DetonatorScript detonator = piece.AddComponent<DetonatorScript>();
        detonator.detonatorType = type;
        detonator.rotators = new List<DetonatorRotatorScript>();
        for (int n = 0; n < 4; n++)
        {
            // Rotators are created inactive, so BoardView only finds them once something activates
            // them.
            DetonatorRotatorScript rotator = global::Build.Add<DetonatorRotatorScript>("Rotator" + RotatorNames[n], piece, false);
            rotator.transform.localPosition = RotatorOffsets[n];
            rotator.gameObject.AddComponent<SpriteRenderer>();
            rotator.gameObject.AddComponent<BoxCollider>();
            rotator.direction = (Directions)(n + 1);
            // The parent link is what BoardView.Rotator and Marked use to match a rotator with its
            // detonator's cell.
            rotator.parent = detonator;
            detonator.rotators.Add(rotator);
        }
        return detonator;
    }

    /// <summary>
    /// A toolbar slot: the first four types in a column, their mirror types in the next.
    /// </summary>
    static DetonatorScript Slot(DetonatorType type, GameObject toolbar)
    {
        GameObject slot = global::Build.Obj("Slot" + type, toolbar);
        // Integer division picks the column and the remainder picks the row. For type 5, x = -5.5
        // + 1 = -4.5 and y = 1.5 - 1 = 0.5.
        slot.transform.localPosition = new Vector3(-5.5f + (int)type / 4, 1.5f - (int)type % 4, 0f);
        DetonatorScript detonator = Detonator(type, slot);
        // The holder type marks this detonator as held by the toolbar, not placed on the board.
        detonator.holderType = BoardPieceHolderType.TOOLBAR;

        KeyIconScript icon = slot.AddComponent<KeyIconScript>();
        icon.spriteRenderer = slot.GetComponent<SpriteRenderer>();
        icon.filePath = "Toolbar/";
        // fileNames holds every DetonatorType name, read under the "Toolbar/" path, and the icon
        // shares the slot's own SpriteRenderer.
        icon.fileNames = System.Enum.GetNames(typeof(DetonatorType));

        DetonatorCounterScript counter = global::Build.Add<DetonatorCounterScript>("Counter", slot);
        // The counter sits below and to the right of the slot, in front of it.
        counter.transform.localPosition = new Vector3(0.3f, -0.3f, -0.5f);
        counter.backgroundSprite = counter.gameObject.AddComponent<SpriteRenderer>();
        counter.textMesh = global::Build.Add<TextMesh>("Count", counter.gameObject);
        counter.animTime = 0.3f;
        return detonator;
    }
}
