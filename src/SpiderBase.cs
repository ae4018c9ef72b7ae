/*
 * Runs a grabbing spider as a state machine. The spider drops in and waits on a mask, lets the
 * player tap one spawned object, flies above it, lowers, grabs it, carries it to z -35 and drops
 * it with a push. ChangeState does the one-time work of entering each state and starts tweens
 * whose completions move the machine on. Update drives the animation-bound states frame by frame,
 * ramping the Take 001 clip's speed and checking its time. Init must run before Update, which
 * reads the UI references and collider that Init sets.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpiderBase : MonoBehaviour
{
    private SpiderColider spiderColider;
    private GameObject go_cvs;
    private GameObject go_Catch;
    private Animation an;
    private const string an_name = "Take 001";

    private SpiderState state;

    private GameObject spiderMask;
    private Text lb_countdown;

    private Text lb_title;

    private string selectOne;

    private GameObject im_countdown;

    private void Start()
    {
    }

    /// <summary>
    /// Finds the collider child and the shared spider mask UI, clears any leftover grab, and hides
    /// the mask until Stand shows it.
    /// </summary>
    public void Init()
    {
        spiderColider = transform.Find("gen/Dummy002/pengzhuangti").GetComponent<SpiderColider>();
        spiderColider.Init();

        go_cvs = GameObject.Find("cvs_Main/cvs_UI");

        spiderMask = go_cvs.transform.Find("im_spidermask").gameObject;
        im_countdown = spiderMask.transform.Find("im_countdown").gameObject;
        lb_title = spiderMask.transform.Find("im_countdown/lb_title").GetComponent<Text>();
        lb_countdown = spiderMask.transform.Find("im_countdown/lb_countdown").GetComponent<Text>();

        spiderMask.SetActive(false);
        lb_title.text = "Select One!";
    }

    private void Update()
    {
        switch (state)
        {
            case SpiderState.Stand:
                // Past 1.45 s into the clip, the animation slows by 0.1 per frame and then holds
                // at speed 0; taps are read only after it has stopped.
                if (an[an_name].time > 1.45f)
                {
                    if (an[an_name].speed > 0)
                    {
                        an[an_name].speed -= 0.1f;
                    }
                    else
                    {
                        an[an_name].speed = 0f;
                        // The tap must end on the im_spidermask UI object, the mask that Stand
                        // turned on, and only while nothing is caught yet.
                        if (go_Catch == null && Input.GetMouseButtonUp(0) && EventSystem.current.currentSelectedGameObject != null &&
                            EventSystem.current.currentSelectedGameObject.name == "im_spidermask")
                        {
                            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                            RaycastHit hit;
                            if (!Physics.Raycast(ray, out hit)) break; // a tap that hits nothing picks nothing
                            var name = hit.transform.gameObject.name;

                            // Only spawned objects, named with (Clone), can be picked; during
                            // guide step 4, only one whose name contains Favo.
                            if (hit.transform.gameObject.name.Contains("(Clone)"))
                            {
                                if (GameDataManager.GameData.GuideIndex == 4 && !name.Contains("Favo"))
                                {
                                    return;
                                }

                                go_Catch = hit.transform.gameObject;
                                spiderColider.go_Catch = go_Catch;
                                GameDataManager.GameData.SpiderUp[(int) VB.Init.CurrentMachine] = false;
                                ChangeState(SpiderState.Locking);
                            }
                        }
                    }
                }

                break;
            case SpiderState.Locking:
                break;
            case SpiderState.Down:
                // Down ramps the stopped clip back up by 0.1 per frame, so from 0 it reaches full
                // speed in ten frames.
                if (an[an_name].speed < 1)
                    an[an_name].speed += 0.1f;
                else
                    an[an_name].speed = 1f;

                if (an[an_name].time > 1.6f)
                {
                    ChangeState(SpiderState.Catch);
                }

                break;
            case SpiderState.Catch:

                // Before 2.2 s the clip speeds up; after that it slows to 0, and only then does
                // the spider move.
                if (an[an_name].time > 2.2f)
                {
                    if (an[an_name].speed > 0)
                    {
                        an[an_name].speed -= 0.1f;
                    }
                    else
                    {
                        an[an_name].speed = 0f;
                        ChangeState(SpiderState.Move);
                    }
                }
                else
                {
                    if (an[an_name].speed < 1)
                        an[an_name].speed += 0.1f;
                }


                break;
            case SpiderState.Move:
                break;
            case SpiderState.Drop:
                if (an[an_name].speed < 1)
                    an[an_name].speed += 0.08f;
                else
                    an[an_name].speed = 1f;

                // The clip reading exactly 0 ends the drop: the spider resets to None and hides,
                // and the next time it is active, None moves it back to Stand.
                if (an[an_name].time == 0)
                {
                    ChangeState(SpiderState.None);
                    gameObject.SetActive(false);
                }

                break;
            case SpiderState.Up:
                break;
            case SpiderState.None:
                ChangeState(SpiderState.Stand);
                break;
        }

        // The int cast truncates, so a stored 4.9 shows as 4.
        lb_countdown.text = ((int) GameDataManager.GameData.SpiderStayTime[(int) VB.Init.CurrentMachine]).ToString();
    }

    /// <summary>
    /// LateUpdate follows animation evaluation, so these poses override the animated ones: the
    /// collider's local rotation is fixed at 35 degrees about x, it is pinned in place until the
    /// catch, and from Catch through Move it moves 2 units along its local y every frame.
    /// </summary>
    private void LateUpdate()
    {
        spiderColider.transform.localRotation = Quaternion.Euler(35, 0, 0);

        switch (state)
        {
            case SpiderState.Stand:
            case SpiderState.Locking:
            case SpiderState.Down:

                spiderColider.transform.localPosition = new Vector3(0, -1.5f, 2.15f);

                break;
            case SpiderState.Catch:
            case SpiderState.Move:
                spiderColider.transform.Translate(new Vector3(0, 2f, 0));

                break;
            case SpiderState.Drop:
                break;
            case SpiderState.Up:
                break;
        }
    }

    public void ChangeState(SpiderState _state)
    {
        // state is assigned only after the switch, so each case still sees the previous state;
        // re-entering the current state does nothing.
        if (state == _state) return;
        switch (_state)
        {
            case SpiderState.Stand:
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/spider_appear"));
                an = GetComponent<Animation>();
                an[an_name].speed = 1f;
                go_Catch = null;
                transform.position = new Vector3(0, 130, 50);
                spiderMask.SetActive(true);
                // The countdown stays hidden through guide step 4 and shows after it.
                if (GameDataManager.GameData.GuideIndex <= 4)
                {
                    im_countdown.SetActive(false);
                }
                else
                {
                    im_countdown.SetActive(true);
                }
                break;
            case SpiderState.Locking:
                var pos = go_Catch.transform.position;
                // Hovers at a fixed offset from the target, 105.55 higher and 66 further along z,
                // and Down begins when the half-second tween ends.
                transform.DOMove(new Vector3(pos.x, pos.y + 105.55f, pos.z + 66), 0.5f).OnComplete(() => { ChangeState(SpiderState.Down); });
                spiderMask.SetActive(false);
                VB.Init.IsShowGoalEffect = true;
                VB.Init.CheckGoal(GoalTargetType.UseSpider);
                break;
            case SpiderState.Down:

                break;
            case SpiderState.Catch:
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/spider_let_go"));
                break;
            case SpiderState.Move:
                transform.DOMove(new Vector3(0, transform.position.y, -35), 0.5f).OnComplete(() => { ChangeState(SpiderState.Drop); });
                break;
            case SpiderState.Drop:
                // Guide steps 4 and 5 each advance by one on a drop and make sure btn_Touch is
                // shown.
                if (GameDataManager.GameData.GuideIndex >= 4 && GameDataManager.GameData.GuideIndex < 6)
                {
                    GameDataManager.GameData.GuideIndex += 1;
                    var touchButton = go_cvs.transform.Find("btn_Touch");
                    if (!touchButton.gameObject.activeSelf)
                    {
                        touchButton.gameObject.SetActive(true);
                    }
                }

                // Destroying the collider's joint releases the object, which then gets gravity and
                // mass 1 back and is pushed with an impulse of -40 along z.
                spiderColider.Init();
                if (go_Catch != null)
                {
                    go_Catch.GetComponent<Rigidbody>().useGravity = true;
                    go_Catch.GetComponent<Rigidbody>().mass = 1;
                    go_Catch.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -40), ForceMode.Impulse);
                }

                break;
            case SpiderState.Up:
                // Up flies off only when coming from Stand; from any other state it only records
                // Up, and Update does nothing for Up.
                if (state == SpiderState.Stand)
                {
                    transform.DOMove(new Vector3(transform.position.x, 230, transform.position.z), 0.5f).OnComplete(() =>
                    {
                        ChangeState(SpiderState.None);
                        gameObject.SetActive(false);
                    });

                    spiderMask.SetActive(false);
                }
                break;
        }

        state = _state;
    }
}
