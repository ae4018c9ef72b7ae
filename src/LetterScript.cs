/*
 * Shows which letters of a fixed 13-letter word are enabled, shows a lock overlay below player
 * level 4, and flashes a light when a letter is lit. Restart maps each flag to the child named
 * after the lowercase letter at the same index.
 */
using System.Collections;
using UnityEngine;

public class LetterScript : MonoBehaviour
{
    GameObject go_light;
    GameObject suo;
    public Material[] lightMaterial;
    int lightPoint;

    // Use this for initialization
    void Start ()
    {
        // Restart uses neither go_light nor suo, so it can run before they are looked up.
        Restart();
        go_light = transform.Find("FARMDOZER_guang").gameObject;
        suo = transform.Find("suo").gameObject;
        go_light.SetActive(false);
        UpdateUnlock();
    }

    public void Restart()
    {
        bool[] enables = VB.Init.GetLetterEnable();
        string letter = "LUCKYFARMDOZE";
        // Index i of the flags pairs with letter[i], so there can be at most 13 flags.
        for (int i = 0; i < enables.Length; i++)
        {
            InitLetter(letter[i].ToString(), enables[i]);
        }
    }

    void InitLetter(string letter,bool enable)
    {
        transform.Find(letter.ToLower()).gameObject.SetActive(enable);
        if (letter == "R")
        {
            // R also toggles the extra "r1" child.
            transform.Find("r1").gameObject.SetActive(enable);
        }
    }

    public void UpdateUnlock()
    {
        if (GameDataManager.GameData.PlayerLevel >= 4) //四级开启！
        {
            suo.SetActive(false);
        }
        else
        {
            suo.SetActive(true);
        }
    }


    public void LightenLetter(string letter)
    {
        InitLetter(letter,true);
        // A new flash replaces one still running, so only one cycles the light at a time.
        StopAllCoroutines();
        StartCoroutine(FlashLight());
    }

    /// <summary>
    /// Four material steps 0.6 s apart, 2.4 s in all; lightPoint carries over between flashes.
    /// </summary>
    IEnumerator FlashLight()
    {
        go_light.SetActive(true);
        ChangeLightState();
        yield return new WaitForSeconds(0.6f);
        ChangeLightState();
        yield return new WaitForSeconds(0.6f);
        ChangeLightState();
        yield return new WaitForSeconds(0.6f);
        ChangeLightState();
        yield return new WaitForSeconds(0.6f);
        go_light.SetActive(false);
    }

    void ChangeLightState()
    {
        if (lightMaterial.Length > 0)
        {
            go_light.GetComponent<Renderer>().material = lightMaterial[lightPoint];
            lightPoint++;
            if(lightPoint >= lightMaterial.Length)
                lightPoint =0;
        }
    }

    
}
