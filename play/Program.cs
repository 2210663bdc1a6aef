using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The start: builds what the Unity scene holds and plays it as the editor's Play button would,
/// one frame for each line of standard input with that key down; "wait" plays frames until no
/// agent moves. After each line it prints the scene.
/// </summary>
public static class Play
{
    public static readonly string[] Roles = { "Requestor", "Support", "Developer", "Meeting" };

    /// <summary>Empties the scene and builds the objects that the scripts look up.</summary>
    public static void BuildScene()
    {
        Scene.Clear();
        Material roleMaterial = new Material();
        BPMDaemon daemon = new GameObject("BPMDaemon").AddComponent<BPMDaemon>();
        daemon.arrow1 = Asset("Arrow1");
        daemon.arrow2 = Asset("Arrow2");

        for (int i = 0; i < Roles.Length; i++)
        {
            GameObject role = new GameObject(Roles[i]);
            role.transform.position = new Vector3(6 * (i % 3), 0, 8 * (i / 3));
            role.AddComponent<Renderer>().sharedMaterial = roleMaterial;
            role.AddComponent<RoleInterface>().daemon = daemon;
            // The goal stands in front of the role, where the viewer faces its cards.
            GameObject goal = new GameObject(Roles[i] + " Goal");
            goal.transform.position = role.transform.position + new Vector3(0, 0, -3);
            if (Roles[i] == "Developer")
            {
                role.transform.RotateAround(role.transform.position, Vector3.up, 90);
                goal.transform.RotateAround(role.transform.position, Vector3.up, 90);
            }
        }

        GameObject controller = new GameObject("FPSController");
        controller.transform.position = new Vector3(0, 0, -8);
        controller.AddComponent<NavMeshAgent>();
        controller.AddComponent<MoveTo>();
        GameObject character = new GameObject("FirstPersonCharacter");
        character.AddComponent<Camera>();
        character.AddComponent<Rig>().body = controller.transform;
        character.AddComponent<MyLookAt>();
    }

    /// <summary>An object kept out of the scene, as a prefab asset is.</summary>
    static GameObject Asset(string name)
    {
        GameObject asset = new GameObject(name);
        Scene.Objects.Remove(asset);
        return asset;
    }

    public static void Main()
    {
        BuildScene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string key = line.Trim();
            if (key == "wait")
                while (Scene.Step(null)) { }
            else
                Scene.Step(key);
            Console.WriteLine("-- scene after '" + key + "':");
            foreach (GameObject shown in Scene.Objects)
            {
                Renderer renderer = shown.GetComponent<Renderer>();
                Material material = renderer?.renderedMaterial;
                Console.WriteLine("  " + shown.name + " " + shown.transform.position
                    + (material == null ? "" : " " + material.color + " " + material.GetTexture("_MainTex")?.name));
            }
        }
    }
}

/// <summary>Keeps the camera at the FPSController's position, as the first-person rig would.</summary>
public class Rig : MonoBehaviour
{
    public Transform body;

    void Update()
    {
        transform.position = body.position;
    }
}
