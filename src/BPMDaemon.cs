/*
 * Walks a first-person viewer through a fixed eleven-step process model, one activity at a time.
 * Start builds the BPMActivity table, tints some role objects red with their activity textures,
 * sends the NavMeshAgent on "FPSController" to the first role's "<role> Goal" object, and aims the
 * camera's MyLookAt at that role. A space press in Update calls OnRoleClick only when the
 * controller stands within 0.1 units of the current goal on the XZ plane. OnRoleClick uses
 * DataPerspCount to split each activity into three presses: inputs and system, then outputs,
 * output role and choice, then cleanup and advance. ActivityCount, DataPerspCount, roleObject and
 * the spawned objects are the state these methods share.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class BPMDaemon : MonoBehaviour {
    /// <summary>
    /// Sizes BPMModel and bounds ActivityCount; Start fills indices 0 to 10, and OnRoleClick reads
    /// up to index ActivityMax - 1, so this must match the number of entries Start creates.
    /// </summary>
    const int ActivityMax = 11;
    const int DataPerspMax = 4;

    private BPMActivity[] BPMModel;
    public Texture2D crosshairTexture;
    public float crosshairScale = 1.0f;
    /// <summary>
    /// Index of the current activity in BPMModel, kept between 0 and ActivityMax - 1 by the check
    /// in OnRoleClick.
    /// </summary>
    private int ActivityCount;
    /// <summary>
    /// Phase of the current activity: 0 shows inputs, 1 shows outputs, anything else clears and
    /// advances, after which it returns to 0.
    /// </summary>
    private int DataPerspCount;
    /// <summary>
    /// Prefab templates; copies are instantiated per activity and destroyed on the cleanup press.
    /// </summary>
    public GameObject arrow1;
    public GameObject arrow2;
    public Texture2D initActivityLabel;

    /// <summary>
    /// Role object of the current activity. Update reads its transform every frame before testing
    /// moveToSide, so it must be non-null from Start onward.
    /// </summary>
    GameObject roleObject;
    /// <summary>
    /// Holds only the most recent output quad; newOutputs holds all of them for cleanup.
    /// </summary>
    GameObject newOutput;
    List<GameObject> newOutputs = new List<GameObject>();	// Every output card shown, so each is taken away.
    GameObject newOutputRole;
    GameObject newInput;
    GameObject newDialog;		// System & Input share this object.
    GameObject newArrow1;
    GameObject newArrow2;
    GameObject newISSystem;
    GameObject newOrSplitObj;
    GameObject FPSCont;

    /// <summary>
    /// Set when the next activity belongs to the same role, so the viewer first walks to the side
    /// position and then back to the goal.
    /// </summary>
    bool moveToSide;
    /// <summary>
    /// World-space offset from the role's position; it is not rotated by the role's facing.
    /// </summary>
    Vector3 sidePos;

    public class BPMActivity
    {
        public string role;
        public string activityLabel;
        public string inputData;
        public string isSystem;
        public List<string> outputData;
        public string outputRole;
        public string orSplit;
        public string nextRole;

        /// <summary>
        /// The string "Null" marks an absent value in every field; callers compare against it
        /// rather than against null.
        /// </summary>
        public BPMActivity(string roleIn, string activityLabelIn, string inputDataIn, string isSystemIn, string outputDataIn, string outputRoleIn, string orSplitIn) {
            role = roleIn;
            activityLabel = activityLabelIn;
            inputData = inputDataIn;
            isSystem = isSystemIn;
            // Comma-separated outputs become separate entries: "ProbRepClose,CorpProbList" gives
            // two, while "Null" gives the single entry "Null", which is why OnRoleClick tests
            // outputData[0].
            outputData = new List<string>(outputDataIn.Split(','));	// List to array containing each data type 
            outputRole = outputRoleIn;
            orSplit = orSplitIn;
        }
    }

    // Use this for initialization
    void Start()
    {
        BPMModel = new BPMActivity[ActivityMax];
        // Argument order is role, activity label, input, system, outputs, output role prefab name,
        // choice texture; role names must match scene object names and "<role> Goal" objects.
        BPMModel[0] = new BPMActivity("Requestor", "PrepProbRep", "Null", "TickManSys", "ProbRepInit", "Null", "Null");
        BPMModel[1] = new BPMActivity("Support", "EvalProbDef", "ProbRepInit", "Null", "Null", "Null", "EvalProbChoice");
        BPMModel[2] = new BPMActivity("Support", "AssDevProbRes", "ResPlan", "Null", "Null", "Developer Small", "Null");
        BPMModel[3] = new BPMActivity("Developer", "PerRootAnal", "Null", "Null", "Null", "Null", "Null");
        BPMModel[4] = new BPMActivity("Meeting", "DevProbRes", "Null", "Null", "ProbResPlan", "Null", "Null");
        BPMModel[5] = new BPMActivity("Developer", "ImpProbRes", "ProbResPlan", "CorpITSys", "UpCorpSys", "Null", "Null");
        BPMModel[6] = new BPMActivity("Developer", "RepSuppProb", "Null", "TickManSys", "ProbRepRes", "Support Small", "Null");
        BPMModel[7] = new BPMActivity("Support", "VerProbRes", "ProbRepRes", "CorpITSys", "Null", "Null", "VerifyProbChoice");
        BPMModel[8] = new BPMActivity("Support", "RepReqVerProb", "Null", "TickManSys", "ProbRepVer", "Requestor Small", "Null");
        BPMModel[9] = new BPMActivity("Requestor", "AppProbRes", "Null", "TickManSys", "Null", "Null", "ProbResChoice");
        BPMModel[10] = new BPMActivity("Support", "CloseProb", "Null", "TickManSys", "ProbRepClose,CorpProbList", "Null", "Null"); 

        
        // First object highlighted on start. 
        roleObject = GameObject.Find(BPMModel[0].role);
        // Textures load from a Resources folder by label; a missing file makes the cast yield
        // null.
        Texture2D activeImage = Resources.Load("BPMTextures/" + BPMModel[0].activityLabel) as Texture2D;
        // sharedMaterial changes the material asset itself, so every renderer using it is
        // affected, unlike the per-renderer material used below.
        roleObject.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", activeImage);
        roleObject.GetComponent<Renderer>().sharedMaterial.color = Color.red;

        // Set others to highlighted participants.
        roleObject = GameObject.Find(BPMModel[1].role);
        activeImage = Resources.Load("BPMTextures/" + BPMModel[1].activityLabel) as Texture2D;
        roleObject.GetComponent<Renderer>().material.SetTexture("_MainTex", activeImage);
        roleObject.GetComponent<Renderer>().material.color = Color.red;

        roleObject = GameObject.Find(BPMModel[4].role);
        activeImage = Resources.Load("BPMTextures/" + BPMModel[4].activityLabel) as Texture2D;
        roleObject.GetComponent<Renderer>().material.SetTexture("_MainTex", activeImage);
        roleObject.GetComponent<Renderer>().material.color = Color.red;

        roleObject = GameObject.Find(BPMModel[5].role);
        activeImage = Resources.Load("BPMTextures/" + BPMModel[5].activityLabel) as Texture2D;
        roleObject.GetComponent<Renderer>().material.SetTexture("_MainTex", activeImage);
        roleObject.GetComponent<Renderer>().material.color = Color.red;

        // Reset values
        DataPerspCount = 0;
        ActivityCount = 0;

        // Lock cursor.
        Screen.lockCursor = true;
        Cursor.visible = true;

        // Initialise FPSController NavMeshAgent to follow the path.
        FPSCont = GameObject.Find("FPSController");
        NavMeshAgent navMesh = FPSCont.GetComponent<NavMeshAgent>();

        // For BPMModel[0] this looks up the object named "Requestor Goal".
        navMesh.destination = GameObject.Find(BPMModel[ActivityCount].role + " Goal").transform.position;

        // Set camera to look at the source of the activity.
        GameObject cameraParent = GameObject.Find("FirstPersonCharacter");
        Camera flyCam = cameraParent.GetComponent<Camera>();

        GameObject interestedPerson = GameObject.Find(BPMModel[ActivityCount].role);
        Debug.Log(interestedPerson.transform.position);

        // MyLookAt re-aims the camera at this point every frame.
        flyCam.GetComponent<MyLookAt>().position = interestedPerson.transform.position;

        moveToSide = false;
        sidePos = new Vector3(-3, 0, -2);
    }

    /// <summary>
    /// Planar distance ignoring height, e.g. a=(3,5,4), b=(0,0,0) gives 5, not the full 3D length.
    /// </summary>
    float distXZ(Vector3 a, Vector3 b)
    {
        Vector3 temp = a - b;
        return Mathf.Sqrt(temp.x * temp.x + temp.z * temp.z);
    }

    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            Vector3 goal = GameObject.Find(BPMModel[ActivityCount].role + " Goal").transform.position;

            Debug.Log("FPSCont: " + FPSCont.transform.position);
            Debug.Log("Destination: " + goal);

            Debug.Log("Distance: " + (FPSCont.transform.position - goal).magnitude);

            // Using the XZ distance means a height difference between the controller and the goal
            // marker cannot block arrival, although the logged magnitude above includes height.
            if (distXZ(FPSCont.transform.position, goal) < 0.1f)
            {
                OnRoleClick();
            }

            print("space key was pressed");
        }
        // After an advance to a same-role activity, arrival within 0.01 units of the side position
        // redirects the agent to that role's goal, where the next space press can work again.
        if (distXZ(FPSCont.transform.position, roleObject.transform.position + sidePos) < 0.01f && moveToSide)
        {
            moveToSide = false;
            NavMeshAgent navMesh = FPSCont.GetComponent<NavMeshAgent>();

            navMesh.destination = GameObject.Find(BPMModel[ActivityCount].role + " Goal").transform.position;
        }
    }

    void OnGUI()
    {
    }

    public void OnRoleClick()
    {
        // GameObject.Find returns one active object with this exact name, so role names must be
        // unique in the scene.
        roleObject = GameObject.Find(BPMModel[ActivityCount].role);
        print(roleObject);

        // ActivityCount doesn't match DataPerspCount. This is to display data first - no cost to that.
        if (DataPerspCount == 0)
        {
            // Set texture for each featured role (clicked).
            Texture2D activeImage = Resources.Load("BPMTextures/" + BPMModel[ActivityCount].activityLabel) as Texture2D;
            roleObject.GetComponent<Renderer>().material.SetTexture("_MainTex", activeImage);

            // For each object...
            if (BPMModel[ActivityCount].inputData != "Null") {
                //For each input data
                GameObject inputPrefab = Resources.Load("BPMPrefabs/InputNull", typeof(GameObject)) as GameObject;
                // The card starts 1 unit left and 0.8 up of the role, flipped 180 degrees about z;
                // the RotateAround below then swings it by the role's yaw so it stays on the
                // role's left whichever way the role faces.
                newInput = Instantiate(inputPrefab, roleObject.transform.position + new Vector3(-1f, 0.8f, 0f), Quaternion.Euler(new Vector3(0, 0, 180)));
                newInput.transform.localScale = new Vector3(1, 1, 0.01f);

                // Set image and make not transparent.
                Texture2D imageTexture = Resources.Load ("BPMTextures/" + BPMModel[ActivityCount].inputData) as Texture2D;
				// The texture goes onto the prefab's shared material; the new instance renders
				// with that same asset, so it shows the image, and the asset keeps it afterwards.
				inputPrefab.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", imageTexture);
                newInput.transform.RotateAround(roleObject.transform.position, Vector3.up, roleObject.transform.rotation.eulerAngles.y);
                
                // Add arrow between input and role.
                newArrow1 = Instantiate(arrow1, roleObject.transform.position + new Vector3(-0.5f, 0.4f, 0f), Quaternion.Euler(new Vector3(-45, -90, 90)));
                newArrow1.transform.RotateAround(roleObject.transform.position, Vector3.up, roleObject.transform.rotation.eulerAngles.y);

            }

            // System card sits directly above the role at height 0.8, between the input and output
            // positions.
            if (BPMModel[ActivityCount].isSystem != "Null") {
                // If data comes from and is reused by a system...
                GameObject systemPrefab = Resources.Load ("BPMPrefabs/SystemNull", typeof(GameObject)) as GameObject;
                newISSystem = Instantiate(systemPrefab, roleObject.transform.position + new Vector3(0f, 0.8f, 0f), Quaternion.Euler(new Vector3(0, 0, 180)));
				newISSystem.transform.RotateAround(roleObject.transform.position, Vector3.up, roleObject.transform.rotation.eulerAngles.y);
				
				// Set image and make not transparent.
				Texture2D imageTexture = Resources.Load("BPMTextures/" + BPMModel[ActivityCount].isSystem) as Texture2D;
				systemPrefab.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", imageTexture);
            }

            // Unhighlight currently clicked role.
            roleObject.GetComponent<Renderer>().material.color = Color.yellow;

            // Moves to phase 1 so the next press shows outputs.
            DataPerspCount++;
        }
        else if (DataPerspCount == 1) {
            // For each piece of output data
            if (BPMModel[ActivityCount].outputData[0] != "Null")
            {
                // Cards stack downward by 0.55: index 0 at height 0.8, index 1 at 0.25.
                for (int i = 0; i < BPMModel[ActivityCount].outputData.Count; i++)
                {
                    // Set new output element.
                    newOutput = GameObject.CreatePrimitive(PrimitiveType.Quad);
                    // Tracked so the cleanup press can destroy every card, not just the last.
                    newOutputs.Add(newOutput);
                    newOutput.transform.localScale = new Vector3(0.4f, 0.5f, 0.01f);
                    newOutput.transform.Rotate(new Vector3(0, 0, 180));

                    // Around the participant in question...
                    newOutput.transform.position = roleObject.transform.position + new Vector3(1f, 0.8f - (i*0.55f), 0f);
                    newOutput.transform.RotateAround(roleObject.transform.position, Vector3.up, roleObject.transform.rotation.eulerAngles.y);
                    
                    // Set image and make not transparent.
                    Texture2D imageTexture = Resources.Load ("BPMTextures/" + BPMModel[ActivityCount].outputData[i]) as Texture2D;
                    // Each quad gets its own material instance, so different textures per card do
                    // not overwrite each other.
                    newOutput.GetComponent<Renderer>().material.SetTexture("_MainTex", imageTexture);
                }

                // Add arrow between role and output.
                newArrow2 = Instantiate(arrow2, roleObject.transform.position + new Vector3(0.8f, 0.7f, 0f), Quaternion.Euler(new Vector3(45, -90, 90)));
                newArrow2.transform.RotateAround(roleObject.transform.position, Vector3.up, roleObject.transform.rotation.eulerAngles.y);
            }

            if (BPMModel[ActivityCount].outputRole != "Null") {
                // For each output participant
                GameObject prefabPart = Resources.Load ("BPMPrefabs/" + BPMModel[ActivityCount].outputRole, typeof(GameObject)) as GameObject;
                // The output role is pushed out to x 1.5 when output cards occupy x 1, and sits at
                // x 1 otherwise.
                newOutputRole = Instantiate(prefabPart, roleObject.transform.position + new Vector3(BPMModel[ActivityCount].outputData[0] != "Null" ? 1.5f : 1f, 0f, 0), Quaternion.Euler(new Vector3(0, 180, 0)));
                newOutputRole.transform.RotateAround(roleObject.transform.position, Vector3.up, roleObject.transform.rotation.eulerAngles.y);
            }

            if (BPMModel[ActivityCount].orSplit != "Null") {
                // For each OR-Split - aka Choice
                newOrSplitObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
                newOrSplitObj.transform.localScale = new Vector3(1.4f, 0.7f, 0.01f);
                newOrSplitObj.transform.Rotate(new Vector3(0, 0, 180));
                newOrSplitObj.transform.position = roleObject.transform.position + new Vector3(0f, 0.55f, -0.15f);
                newOrSplitObj.transform.RotateAround(roleObject.transform.position, Vector3.up, roleObject.transform.rotation.eulerAngles.y);

                // Set image and make not transparent.
                Texture2D imageTexture = Resources.Load("BPMTextures/" + BPMModel[ActivityCount].orSplit) as Texture2D;
                newOrSplitObj.GetComponent<Renderer>().material.SetTexture("_MainTex", imageTexture);
            }

            // Green marks that both input and output views have been shown; the next press clears
            // them.
            roleObject.GetComponent<Renderer>().material.color = Color.green;
            DataPerspCount++;
        }
        // else if final, destroy all data data definitions...
        else
        {
            GameObject fpsController = GameObject.Find("FPSController");
            GameObject thisRole = GameObject.Find(BPMModel[ActivityCount].role);
            // Min keeps the index at 10 on the last activity so it never reads past the array.
            GameObject nextRole = GameObject.Find(BPMModel[Mathf.Min(ActivityCount + 1, ActivityMax - 1)].role);

            Vector3 FPSEndPos = fpsController.transform.position;
            FPSEndPos.Set(nextRole.transform.position.x, nextRole.transform.position.y, nextRole.transform.position.z);
            
            // Have they finished the activities?
            if (ActivityCount < ActivityMax - 1)
            {
                ActivityCount++;
                Debug.Log("Activity count: " + ActivityCount);

                // Highlight next activity.
                GameObject activeRole = GameObject.Find(BPMModel[ActivityCount].role);

                Texture2D activeImage = Resources.Load("BPMTextures/" + BPMModel[ActivityCount].activityLabel) as Texture2D;
                activeRole.GetComponent<Renderer>().material.SetTexture("_MainTex", activeImage);
                activeRole.GetComponent<Renderer>().material.color = Color.red;

                FPSCont = GameObject.Find("FPSController");
                NavMeshAgent navMesh = FPSCont.GetComponent<NavMeshAgent>();

                GameObject cameraParent = GameObject.Find("FirstPersonCharacter");
                Camera flyCam = cameraParent.GetComponent<Camera>();

                    // Move FPSCont next to source role.
                    if (BPMModel[ActivityCount].role == BPMModel[ActivityCount-1].role)
                    {
                        // Same as before.
                        moveToSide = true;
                        // roleObject still refers to the previous activity's role, which has the
                        // same name, so the side position is taken from that same role.
                        navMesh.destination = roleObject.transform.position + sidePos;
                    }
                    else
                    {
                        navMesh.destination = GameObject.Find(BPMModel[ActivityCount].role + " Goal").transform.position;
                    }

                    // Set camera to look at the source of the activity.
                    GameObject interestedPerson = GameObject.Find(BPMModel[ActivityCount].role);
                    flyCam.GetComponent<MyLookAt>().position = interestedPerson.transform.position;
            }
            else
            {
                Debug.Log("Finished Activities");
            }

            // Resetting the phase and destroying the shown objects happens on every cleanup press,
            // including after the last activity.
            DataPerspCount = 0;
            Destroy(newInput);
            Destroy(newISSystem);
            // Each tracked output quad is destroyed, and clearing the list keeps the next cleanup
            // from touching them again.
            newOutputs.ForEach(Destroy);
            newOutputs.Clear();
            Destroy(newOutputRole);
            Destroy(newOrSplitObj);
            Destroy(newArrow1);
            Destroy(newArrow2);
        }
    }
}
