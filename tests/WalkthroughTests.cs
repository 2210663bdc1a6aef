/*
 * Each test rebuilds the shared static scene and then drives it the way play's console loop does,
 * through Scene.Step frames with or without the space key. Walk, Space and Pass compose those
 * frames into walking to a goal and passing whole activities. The assertions then read the scene
 * back by object name: shown colours and "_MainTex" names, card positions, the NavMeshAgent's
 * destination and MyLookAt's position. Because every test mutates the same Scene.Objects list,
 * they must run one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// The scene is one static world, as in the engine: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The walkthrough, played through play's scene and the engine stand-in's frame step.</summary>
public class WalkthroughTests
{
    public WalkthroughTests()
    {
        // xUnit makes a new instance for each test, so every test starts from a freshly built
        // scene; the one keyless frame then runs Start on every behaviour before any key is
        // pressed.
        Play.BuildScene();
        Scene.Step(null);
    }

    /// <summary>
    /// Step returns true while any agent moved, and Move lands exactly on the destination once a
    /// frame's step covers the remaining way, so this loop ends.
    /// </summary>
    static void Walk() { while (Scene.Step(null)) { } }
    static void Space() => Scene.Step("space");

    /// <summary>Walks to each goal and passes count activities.</summary>
    static void Pass(int count)
    {
        // Three presses per activity match the stages checked below: label and system, then
        // outputs, then on to the next role; the closing Walk reaches that role's goal.
        for (int i = 0; i < count; i++) { Walk(); Space(); Space(); Space(); }
        Walk();
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static Vector3 At(string name) => Find(name).transform.position;
    /// <summary>
    /// renderedMaterial is read instead of material, because the material getter would give the
    /// renderer its own copy as a side effect.
    /// </summary>
    static Material Shown(string name) => Find(name).GetComponent<Renderer>().renderedMaterial;
    static string Texture(string name) => Shown(name).GetTexture("_MainTex")?.name;
    static Vector3 Destination => Find("FPSController").GetComponent<NavMeshAgent>().destination;
    static Vector3 LookedAt => Find("FirstPersonCharacter").GetComponent<MyLookAt>().position;

    static void Near(Vector3 expected, Vector3 actual)
    {
        // A tolerance is needed because offsets pass through float arithmetic and RotateAround's
        // cos and sin, where cos 90° is not exactly zero.
        Assert.True((expected - actual).magnitude < 0.001f, $"expected {expected}, got {actual}");
    }

    static string[] Names() => Scene.Objects.Select(o => o.name).ToArray();

    /// <summary>The role is highlighted red with the label, the viewer sent to its goal and aimed at it.</summary>
    static void HeadsFor(string role, string label)
    {
        Assert.Equal(Color.red, Shown(role).color);
        Assert.Equal(label, Texture(role));
        Assert.Equal(At(role + " Goal"), Destination);
        Assert.Equal(At(role), LookedAt);
    }

    [Fact]
    public void Start_HighlightsTheFirstActivityAndHeadsForItsRole()
    {
        HeadsFor("Requestor", "PrepProbRep");
    }

    [Fact]
    public void Space_AtTheGoal_ShowsLabelAndSystem_ThenOutputs_ThenMovesToTheNextRole()
    {
        Walk();
        Space();
        Assert.Equal(Color.yellow, Shown("Requestor").color);
        Assert.Equal("PrepProbRep", Texture("Requestor"));
        Assert.Equal("TickManSys", Texture("SystemNull(Clone)"));
        Near(new Vector3(0, 0.8f, 0), At("SystemNull(Clone)"));
        Assert.DoesNotContain("InputNull(Clone)", Names());
        Assert.DoesNotContain("Arrow1(Clone)", Names());

        Space();
        Assert.Equal(Color.green, Shown("Requestor").color);
        Assert.Equal("ProbRepInit", Texture("Quad"));
        Near(new Vector3(1, 0.8f, 0), At("Quad"));
        Assert.Contains("Arrow2(Clone)", Names());

        Space();
        Assert.DoesNotContain("SystemNull(Clone)", Names());
        Assert.DoesNotContain("Quad", Names());
        Assert.DoesNotContain("Arrow2(Clone)", Names());
        HeadsFor("Support", "EvalProbDef");
    }

    [Fact]
    public void Space_ShowsInputWithItsArrow_AndTheOrSplit_WithoutOutputCards()
    {
        Pass(1);
        Vector3 support = At("Support");
        Space();
        Assert.Equal("ProbRepInit", Texture("InputNull(Clone)"));
        Near(support + new Vector3(-1, 0.8f, 0), At("InputNull(Clone)"));
        Near(support + new Vector3(-0.5f, 0.4f, 0), At("Arrow1(Clone)"));
        Assert.DoesNotContain("SystemNull(Clone)", Names());

        Space();
        Assert.Equal("EvalProbChoice", Texture("Quad"));
        Near(support + new Vector3(0, 0.55f, -0.15f), At("Quad"));
        Assert.Single(Names(), "Quad");
        Assert.DoesNotContain("Arrow2(Clone)", Names());

        Space();
        Assert.DoesNotContain("InputNull(Clone)", Names());
        Assert.DoesNotContain("Arrow1(Clone)", Names());
        Assert.DoesNotContain("Quad", Names());
    }

    [Fact]
    public void OutputRoleFigure_StandsFurtherOutBesideOutputCards()
    {
        Pass(2);
        Space();
        Space();
        Near(At("Support") + new Vector3(1, 0, 0), At("Developer Small(Clone)"));
        // eulerAngles wraps into [0, 360), so the yaw is compared as 180 to three decimal places.
        Assert.Equal(180, Find("Developer Small(Clone)").transform.rotation.eulerAngles.y, 3);
        Space();
        Assert.DoesNotContain("Developer Small(Clone)", Names());

        Pass(5);
        Space();
        Space();
        Near(At("Support") + new Vector3(1.5f, 0, 0), At("Requestor Small(Clone)"));
    }

    [Fact]
    public void Space_AwayFromTheGoal_ChangesNothing_HeightDoesNotCount()
    {
        Transform viewer = Find("FPSController").transform;
        // A 0.11 offset along x counts as away from the goal, while 0.09 with a 2-unit rise counts
        // as at it, so the distance test is expected to ignore y.
        viewer.position = At("Requestor Goal") + new Vector3(0.11f, 0, 0);
        Space();
        Assert.Equal(Color.red, Shown("Requestor").color);
        Assert.DoesNotContain("SystemNull(Clone)", Names());

        viewer.position = At("Requestor Goal") + new Vector3(0.09f, 2, 0);
        Space();
        Assert.Equal(Color.yellow, Shown("Requestor").color);
    }

    [Fact]
    public void SameRoleTwice_GoesToTheSidePointThenBackToTheGoal()
    {
        Pass(1);
        Space();
        Space();
        Space();
        Vector3 side = At("Support") + new Vector3(-3, 0, -2);
        Near(side, Destination);
        Assert.Equal(At("Support"), LookedAt);

        // The loop stops on the first frame where the destination is no longer the side point. The
        // viewer must then be within one frame's travel of it: 3.5 × 1/60 ≈ 0.058, plus 0.1%
        // slack.
        while (Scene.Step(null) && (Destination - side).magnitude < 0.001f) { }
        Assert.Equal(At("Support Goal"), Destination);
        Assert.True((At("FPSController") - side).magnitude <= 3.5f * Scene.FrameTime * 1.001f);
        Walk();
        Space();
        Assert.Equal("AssDevProbRes", Texture("Support"));
        Assert.Equal(Color.yellow, Shown("Support").color);
    }

    [Fact]
    public void Cards_AroundATurnedRole_StandTurnedWithIt()
    {
        Pass(5);
        Vector3 developer = At("Developer");
        // BuildScene turned the Developer 90° about world up, which adds 90 to its yaw.
        Assert.Equal(90, Find("Developer").transform.rotation.eulerAngles.y, 3);
        Space();
        // Turning the unturned input offset (-1, 0.8, 0) by 90° about up gives the cross term (0,
        // 0, 1), so the card stands at (0, 0.8, 1); the output offset (1, 0.8, 0) likewise becomes
        // (0, 0.8, -1).
        Near(developer + new Vector3(0, 0.8f, 1), At("InputNull(Clone)"));
        Near(developer + new Vector3(0, 0.8f, 0), At("SystemNull(Clone)"));
        Assert.Equal(90, Find("InputNull(Clone)").transform.rotation.eulerAngles.y, 3);
        Assert.Equal(90, Find("SystemNull(Clone)").transform.rotation.eulerAngles.y, 3);
        Space();
        Near(developer + new Vector3(0, 0.8f, -1), At("Quad"));
        Assert.Equal(90, Find("Quad").transform.rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void LastActivity_StacksItsTwoOutputs_AndTakesBothAway()
    {
        Pass(10);
        Space();
        Space();
        GameObject[] outputs = Scene.Objects.Where(o => o.name == "Quad").ToArray();
        Assert.Equal(new[] { "ProbRepClose", "CorpProbList" }, outputs.Select(o => o.GetComponent<Renderer>().renderedMaterial.GetTexture("_MainTex").name));
        Near(At("Support") + new Vector3(1, 0.25f, 0), outputs[1].transform.position);
        Vector3 destination = Destination;

        Space();
        Assert.DoesNotContain("Quad", Names());
        // After the last activity no next role is expected, so the destination stays where it was.
        Assert.Equal(destination, Destination);
        Assert.Equal(Color.green, Shown("Support").color);
    }
}
