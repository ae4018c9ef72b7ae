/*
 * Keeps a bobbing UI arrow on screen above a world object. SetTarget fixes the target and camera,
 * and Update follows the target each frame. The arrow is removed once the target rises above y 20
 * after a second, or when the target is destroyed.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour
{
    private GameObject Target;
    private Camera mainCamera;
    public int up = 70;
    public int down = 40;
    private Vector3 Offset=new Vector3(0,50,0);
    private float speed=0.5f;
    private string targetName;
    private float delaytime;
    public void SetTarget(GameObject _target)
    {
        Target = _target;
        if (Target == null)
        {
              Destroy(this.gameObject);
            return;
        }
        
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // The offset is in pixels for an 800-pixel-high screen and is scaled, so on a 1600-pixel
        // screen 50 becomes 100.
        transform.position = mainCamera.WorldToScreenPoint(Target.transform.position) + Offset * (Screen.height / 800.0f);


        targetName= Target.name;
    }
    // Update is called once per frame
    void Update()
    {
        if (Target != null)
        {
            // Speed flips once a limit is passed, so with the defaults Offset.y swings between
            // about 39.5 and 70.5.
            if (Offset.y >up)
            {
                speed =-0.5f;
            }
            else if(Offset.y<down)
            {
                speed = 0.5f;
            }
            Offset = Offset+new Vector3(0,speed,0);
            transform.position = mainCamera.WorldToScreenPoint(Target.transform.position) + Offset * (Screen.height / 800.0f);
            delaytime+=Time.deltaTime;
            if (Target.transform.position.y> 20&& delaytime> 1)
            {
                Destroy(this.gameObject);
            }
        }
        else{
			// A destroyed target moves the guide on a step unless its name contains Coin_Spider.
			// Names containing Favo always move it on; other names do so only while GuideIndex is
			// below 6.
			if(!targetName.Contains("Coin_Spider")){
				if(targetName.Contains("Favo")||GameDataManager.GameData.GuideIndex<6){
					GameDataManager.GameData.GuideIndex++; 
				}
			}

            Destroy(this.gameObject);
        }
        
    }
}
