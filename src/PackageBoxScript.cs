/*
 * Turns a clicked box in the 3D scene into a UI page: a left click while the game isn't paused,
 * whose ray lands on this box, spawns Page on the main UI canvas and removes the box.
 */
using UnityEngine;

public class PackageBoxScript : MonoBehaviour
{
    public GameObject Page;

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (Time.timeScale > 0 && Input.GetMouseButtonDown(0) && IsBoxHit())
        {
            var page = Instantiate(Page);
            page.transform.SetParent(GameObject.Find("cvs_Main/cvs_UI").transform, false);
            page.transform.SetAsLastSibling();
            Destroy(gameObject);
        }
    }

    private bool IsBoxHit()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        GameObject hitObject = null;
        if (Physics.Raycast(ray, out hit, 100))
        {
            hitObject = hit.collider.gameObject;
            print(hitObject.name);
            // Matches by name, so any object that shares this box's name also counts as a hit.
            if (hitObject.transform.name == transform.name)
            {
                return true;
            }
        }

        return false;
    }

    public void AnimFinish()
    {
        Destroy(gameObject);
    }
}
