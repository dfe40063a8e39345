// The hero camera (GameCamera) and small behaviours. The objects are built from their
// prefab form (the JSON of Resources/ files, inline), frames run through Host.
using System;
using System.IO;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Builds GameObjects from inline JSON prefab text through AssetReader and Resources.Load,
/// instantiates them, then advances frames or time with Host and checks the transforms, colours and
/// flags that result. The main fact drives GameCamera through following, view tweens, shake and
/// target changes on a rig whose CloseUp and Gameplay children give the two camera poses. Smaller
/// facts cover delayed animation and texture scrolling, material and vertex gradient fades, editor
/// gizmo helpers, PreloaderData's list and NativeFunctions' answers taken from Host's Android
/// fields.
/// </summary>
public class BehavioursTests : EngineTest
{
    /// <summary>
    /// The JSON is parsed under the name "Test", with asset references resolved through
    /// Resources.Load, and the parsed object is then instantiated.
    /// </summary>
    static GameObject Spawn(string a_Json)
    {
        return (GameObject)Object.Instantiate(AssetReader.Read(a_Json, "Test", Resources.Load));
    }

    /// <summary>
    /// GameCamera's dummy fields name sibling transforms. CloseUp sits at (0,2,-3) with a 40° field
    /// of view, and Gameplay sits at (0,10,-10), turned 45° about X.
    /// </summary>
    const string RIG = """
        {"name": "Rig", "children": [
          {"name": "Camera", "components": [{"type": "Camera"}, {"type": "GameCamera", "m_CloseUpDummy": "CloseUp", "m_GameplayDummy": "Gameplay"}]},
          {"name": "CloseUp", "position": {"x": 0, "y": 2, "z": -3}, "components": [{"type": "Camera", "fieldOfView": 40}]},
          {"name": "Gameplay", "position": {"x": 0, "y": 10, "z": -10}, "rotation": {"x": 0.38268343, "y": 0, "z": 0, "w": 0.92387953},
           "components": [{"type": "Camera"}]}]}
        """;

    /// <summary>
    /// A bare GameObject at a world position, used as a camera target.
    /// </summary>
    static Transform At(string a_Name, Vector3 a_Position)
    {
        Transform t = new GameObject(a_Name).transform;
        t.position = a_Position;
        return t;
    }

    [Fact]
    public void GameCamera_FollowsSwitchesViewsShakesAndChangesTarget()
    {
        GameObject rig = Spawn(RIG);
        GameCamera cam = rig.GetComponentInChildren<GameCamera>();
        Transform view = cam.transform, gameplay = rig.transform.Find("Gameplay");
        // Before Initialize the camera already takes the CloseUp pose and its field of view.
        Assert.True(view.position == new Vector3(0, 2, -3));
        Assert.Equal(40f, cam.camera.fieldOfView);

        Transform hero = At("Hero", new Vector3(0, 1, 0));
        // Initialize hides the Gameplay dummy, and the camera then keeps CloseUp's offset from the
        // hero: (5,1,0) plus (0,1,-3) gives (5,2,-3).
        cam.Initialize(hero, true);
        Assert.False(gameplay.gameObject.activeSelf);
        hero.position = new Vector3(5, 1, 0);
        Host.RunFrame();
        Assert.True(view.position == new Vector3(5, 2, -3));

        // The view tweens in unscaled time; in gameplay view the hero's jumps do not move it.
        Time.timeScale = 0f;
        cam.GotoGameplayView(0.2f);
        Host.RunFrames(12);
        hero.position = new Vector3(5, 3, 0);
        Host.RunFrame();
        // The hero's start height counts, not its jump to y 3: (5,1,0) plus the Gameplay offset
        // (0,9,-10) gives (5,9,-10).
        Assert.True(view.position == new Vector3(5, 9, -10));
        Assert.Equal(gameplay.rotation, view.rotation);
        Time.timeScale = 1f;
        // With zero duration the close-up view follows height again: (5,3,0) plus (0,1,-3) gives
        // (5,4,-3).
        cam.GotoCloseUpView(0f);
        Host.RunFrame();
        Vector3 rest = new Vector3(5, 4, -3);
        Assert.True(view.position == rest);

        // Seeding Random makes the shake repeatable. One frame later the camera is off rest by at
        // most 1, and ten frames later it is back on rest exactly.
        UnityEngine.Random.seed = 1;
        cam.AddCameraShake(0.1f, 1f, 0.5f);
        Host.RunFrame();
        Assert.True(view.position != rest && (view.position - rest).magnitude <= 1f);
        Host.RunFrames(10);
        Assert.True(view.position == rest);

        // A smooth change has no target until it ends.
        Transform other = At("Other", new Vector3(-5, 1, 0));
        // During a smooth change GetTarget throws. After 0.6 s the target is set and the camera is
        // at (-5,1,0) plus (0,1,-3).
        cam.SetTarget(other.gameObject, true);
        Host.RunFrame();
        Assert.Throws<NullReferenceException>(() => cam.GetTarget());
        Host.RunFor(0.6f);
        Assert.Same(other.gameObject, cam.GetTarget());
        Assert.True(view.position == new Vector3(-5, 2, -3));
    }

    [Fact]
    public void ATargetSetDuringASmoothChangeStays()
    {
        GameCamera cam = Spawn(RIG).GetComponentInChildren<GameCamera>();
        cam.Initialize(At("Hero", Vector3.zero), true);
        Transform first = At("First", new Vector3(4, 0, 0)), second = At("Second", new Vector3(-4, 0, 0));
        cam.SetTarget(first.gameObject, true);
        Host.RunFrames(5);
        // A direct SetTarget made during the smooth change is kept, so the camera ends at second's
        // (-4,0,0) plus (0,2,-3).
        cam.SetTarget(second.gameObject);
        Host.RunFor(1f);
        Assert.Same(second.gameObject, cam.GetTarget());
        Assert.True(cam.transform.position == new Vector3(-4, 2, -3));
    }

    [Fact]
    public void TextureScrollsAndAnimationStartsAfterItsDelay()
    {
        GameObject fx = Spawn("""
            {"components": [{"type": "Renderer"}, {"type": "AnimateMaterialOffset", "axisSpeed": {"x": 0.5, "y": 0}},
              {"type": "Animation", "m_Animation": {"asset": "Animations/FadeIn"}}, {"type": "AnimationDelay", "delay": 0.5}]}
            """);
        // The animation is idle at 0.4 s and playing at 0.6 s, on either side of the 0.5 s delay.
        Host.RunFor(0.4f);
        Assert.False(fx.GetComponent<Animation>().isPlaying);
        Host.RunFor(0.2f);
        Assert.True(fx.GetComponent<Animation>().isPlaying);
        Host.RunFor(1.4f);
        // The offset's x equals axisSpeed.x times Time.time.
        Assert.True(fx.GetComponent<Renderer>().material.GetTextureOffset("_MainTex") == new Vector2(Time.time * 0.5f, 0));
    }

    [Fact]
    public void ColourAndVertexAlphaFollowTheirGradients()
    {
        // Both gradients run from red to blue in colour and from 1 to 0 in alpha.
        const string GRADIENT = """
            {"colorKeys": [{"color": {"r": 1, "g": 0, "b": 0, "a": 1}, "time": 0}, {"color": {"r": 0, "g": 0, "b": 1, "a": 1}, "time": 1}],
             "alphaKeys": [{"alpha": 1, "time": 0}, {"alpha": 0, "time": 1}]}
            """;
        GameObject fx = Spawn("{\"components\": [{\"type\": \"Renderer\"}, {\"type\": \"MeshFilter\"}, {\"type\": \"MainColorOverTime\", \"delay\": 0.5, \"colorOverLife\": "
            + GRADIENT + "}, {\"type\": \"VertexColorOverTime\", \"delay\": 0.5, \"colorOverLife\": " + GRADIENT + "}]}");
        Mesh mesh = new Mesh { vertices = new Vector3[2], colors = new[] { new Color(0.2f, 0.4f, 0.6f, 1f), new Color(1f, 1f, 0f, 1f) } };
        fx.GetComponent<MeshFilter>().mesh = mesh;
        Material material = fx.GetComponent<Renderer>().material;

        // At 20, 50 and 100 frames the colour is white during the delay, then the gradient's
        // middle, then its end. The vertex colours keep their RGB and take only the alpha.
        Host.RunFrames(20);
        Assert.True(material.GetColor("_Color") == Color.white);
        Assert.Equal(1f, mesh.colors[0].a);
        Host.RunFrames(30);
        Assert.True(material.GetColor("_Color") == new Color(0.5f, 0f, 0.5f, 0.5f));
        Assert.True(mesh.colors[0] == new Color(0.2f, 0.4f, 0.6f, 0.5f) && mesh.colors[1] == new Color(1f, 1f, 0f, 0.5f));
        Host.RunFrames(50);
        Assert.True(material.GetColor("_Color") == new Color(0f, 0f, 1f, 0f));

        // Enabled again from a pool: white, and the fade starts over.
        fx.SetActive(false);
        fx.SetActive(true);
        Assert.True(material.GetColor("_Color") == Color.white);
        Host.RunFrames(50);
        Assert.True(material.GetColor("_Color") == new Color(0.5f, 0f, 0.5f, 0.5f));
    }

    [Fact]
    public void EditorHelpers_GizmoSphereAndHiddenVPaintObject()
    {
        // VPaintEditorBehaviour hides its GameObject from the hierarchy. EditorGuizmo uses
        // m_GizmoAlpha as the alpha of a solid gizmo and full alpha for a wire gizmo.
        GameObject helpers = Spawn("""
            {"components": [{"type": "VPaintEditorBehaviour"}, {"type": "EditorGuizmo", "m_GizmoColor": {"r": 1, "g": 0, "b": 0, "a": 0}, "m_GizmoAlpha": 0.5}]}
            """);
        Assert.Equal(HideFlags.HideInHierarchy, helpers.hideFlags);
        helpers.SendMessage("OnDrawGizmos");
        Assert.True(Gizmos.color == new Color(1f, 0f, 0f, 0.5f));
        helpers.GetComponent<EditorGuizmo>().m_WireGizmo = true;
        helpers.SendMessage("OnDrawGizmos");
        Assert.True(Gizmos.color == new Color(1f, 0f, 0f, 1f));
    }

    [Fact]
    public void PreloaderData_ListsItsData()
    {
        // The entry names its RData by GUID, and GetRDataToLoad gives back the same RData as the
        // path lookup, with its asset loaded.
        PreloaderData preloader = Spawn("""
            {"components": [{"type": "PreloaderData", "m_DataToLoad": [{"RDataGUID": "20ae019cb0c67ecd28c2335542f60b1e"}]}]}
            """).GetComponent<PreloaderData>();
        RData hero = RData.FromPath("Prefabs/Toas/Tahu", typeof(GameObject));
        Assert.Equal(new[] { hero }, preloader.GetRDataToLoad());
        Assert.NotNull(preloader.GetRDataToLoad()[0].target);
    }

    [Fact]
    public void NativeFunctions_AnswerFromTheDevice()
    {
        // The cached bundle and app strings are emptied so that answers from an earlier test are
        // not reused, and Host's Android fields act as the device.
        foreach (string field in new[] { "bundle", "app" })
            typeof(NativeFunctions).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, string.Empty);
        Host.AndroidPackageName = "com.example.game";
        Host.AndroidApplicationLabel = "Heroes";
        Host.AndroidVersionName = "1.4.2";

        Assert.Equal("1.4.2", NativeFunctions.GetBundleVersion());
        // One fetch filled both.
        Host.AndroidApplicationLabel = "Changed";
        Assert.Equal("Heroes", NativeFunctions.GetApplicationName());
        long free = new DriveInfo(m_DataPath).AvailableFreeSpace;
        // DriveInfo on the data path gives the expected free space, with 64 MiB (64L << 20) of
        // slack either way for other disk writes.
        Assert.InRange((long)NativeFunctions.GetStorageFreeSpace(), free - (64L << 20), free + (64L << 20));
    }
}
