/*
 * Switches the object's render material and its bottom collider's physics material to ice while a
 * per-machine countdown in the saved game data stays positive, and back to normal when it runs
 * out.
 */
using UnityEngine;

public class IceScript : MonoBehaviour
{

    public Material IceMaterial;

    public Material NormalMaterial;

    public PhysicMaterial Material_Normal;

    public PhysicMaterial Material_Ice;

    private bool ice;

    
    // Use this for initialization
    void Start()
    {
        // IceTime holds one timer per machine, indexed by (int)CurrentMachine, so it is recreated
        // when absent or shorter than 3.
        if (GameDataManager.GameData.IceTime == null || GameDataManager.GameData.IceTime.Length < 3)
        {
            GameDataManager.GameData.IceTime = new float[3];
        }
        // Restores the icy state on load when time remains for this machine.
        if (GameDataManager.GameData.IceTime[(int)VB.Init.CurrentMachine] > 0)
        {
            GameObject bottom = base.transform.Find("M_portectbottom").gameObject;
            bottom.GetComponent<Collider>().material = Material_Ice;
            ice = true;
            this.GetComponent<Renderer>().material = IceMaterial;
        }
    }

    public void Ice()
    {
        GameObject bottom = base.transform.Find("M_portectbottom").gameObject;
        bottom.GetComponent<Collider>().material = Material_Ice;
        if (GameDataManager.GameData.IceTime == null || GameDataManager.GameData.IceTime.Length < 3)
        {
            GameDataManager.GameData.IceTime = new float[3];
        }
        // Each call adds 30 seconds, so repeated uses stack.
        GameDataManager.GameData.IceTime[(int)VB.Init.CurrentMachine] += 30;
        ice = true;
        this.GetComponent<Renderer>().material = IceMaterial;
    }

    // Update is called once per frame
    void Update()
    {
        if (ice)
        {
            // Counts down in scaled time; at 0 or below it clamps to 0 and restores the normal
            // materials.
            GameDataManager.GameData.IceTime[(int)VB.Init.CurrentMachine] -= Time.deltaTime;
            if (GameDataManager.GameData.IceTime[(int)VB.Init.CurrentMachine] <= 0)
            {
                ice = false;
                GameObject bottom = base.transform.Find("M_portectbottom").gameObject;
                bottom.GetComponent<Collider>().material = Material_Normal;
                this.GetComponent<Renderer>().material = NormalMaterial;
                GameDataManager.GameData.IceTime[(int)VB.Init.CurrentMachine] = 0;
            }
        }
    }
}
