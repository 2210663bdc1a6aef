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
        Play.BuildScene();
        Scene.Step(null);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static Vector3 At(string name) => Find(name).transform.position;
    static Material Shown(string name) => Find(name).GetComponent<Renderer>().renderedMaterial;
    static string Texture(string name) => Shown(name).GetTexture("_MainTex")?.name;
    static Vector3 Destination => Find("FPSController").GetComponent<NavMeshAgent>().destination;
    static Vector3 LookedAt => Find("FirstPersonCharacter").GetComponent<MyLookAt>().position;

    [Fact]
    public void Start_HighlightsTheFirstActivityAndHeadsForItsRole()
    {
        Assert.Equal(Color.red, Shown("Requestor").color);
        Assert.Equal("PrepProbRep", Texture("Requestor"));
        Assert.Equal(At("Requestor Goal"), Destination);
        Assert.Equal(At("Requestor"), LookedAt);
    }
}
