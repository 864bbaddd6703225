/*
 * Moves a camera around a ring of holder positions on horizontal swipes and sets what the field
 * horse does. FingerGestures drags either pet a horse under the finger or pick the next or
 * previous holder. LateUpdate then glides the camera there over camSwitchTime, aimed above the
 * horse. SwitchActivity sets the mode that DragFuntion and PlaceTarget read.
 */
using UnityEngine;

public class HorseFieldCamera : MonoBehaviour
{
  private eHorseFieldActivity currentActivity = eHorseFieldActivity.eHFA_None;
  public HorseController horse;
  private GameObject horseTarget;
  public GameObject[] cameraHolders;
  private int cameraIndex;
  private int prevIndex;
  private bool isSwitching;
  private float camSwitchTimer;
  public float camSwitchTime;
  public GameObject targetButton;
  public GameObject targetSpawn;
  public GameObject waterTrough;

  private void Start() => this.transform.position = this.cameraHolders[this.cameraIndex].transform.position;

  private void OnEnable() => FingerGestures.OnDragMove += this.DragFuntion;

  private void OnDisable() => FingerGestures.OnDragMove -= this.DragFuntion;

  private void DragFuntion(Vector2 fingerPos, Vector2 deltaPos)
  {
    Debug.Log(deltaPos.x);
    if (this.currentActivity == eHorseFieldActivity.eHFA_Petting)
    {
      // Petting acts only on the collider under the finger; a hit without a HorseController does
      // nothing.
      Ray ray = this.GetComponent<Camera>().ScreenPointToRay(fingerPos);
      RaycastHit hitInfo;
      if (!Physics.Raycast(ray, out hitInfo, float.PositiveInfinity))
        return;
      HorseController pettedHorse = hitInfo.collider.gameObject.GetComponent<HorseController>();
      if (!pettedHorse)
        return;
      pettedHorse.Pet();
    }
    else
      this.SwitchCameraPosition(deltaPos.x);
  }

  private void Update()
  {
  }

  public void SwitchCameraPosition(float moveVal)
  {
    // Swipes are ignored while a glide runs; LateUpdate clears the flag.
    if (this.isSwitching)
      return;
    // Only a drag of more than 60 along x counts; smaller moves in either direction do nothing.
    if (moveVal > 60.0)
    {
      ++this.cameraIndex;
      if (this.cameraIndex >= this.cameraHolders.Length)
        this.cameraIndex = 0;
      this.isSwitching = true;
      // prevIndex is the holder just left, wrapped around: with three holders, index 2 advances to
      // 0 and prevIndex -1 becomes 2.
      this.prevIndex = this.cameraIndex - 1;
      if (this.prevIndex >= 0)
        return;
      this.prevIndex = this.cameraHolders.Length - 1;
    }
    else
    {
      if (moveVal >= -60.0)
        return;
      --this.cameraIndex;
      if (this.cameraIndex < 0)
        this.cameraIndex = this.cameraHolders.Length - 1;
      this.isSwitching = true;
      this.prevIndex = this.cameraIndex + 1;
      if (this.prevIndex < this.cameraHolders.Length)
        return;
      this.prevIndex = 0;
    }
  }

  public void SwitchActivity(UIToggle toggle)
  {
    // Only a toggle turning on acts. Names match by case-insensitive substring in the order
    // target, pet, feed, and no match keeps the current activity.
    if (!toggle.value)
      return;
    if (toggle.name.ToLower().Contains("target"))
      this.currentActivity = eHorseFieldActivity.eHFA_TargetChase;
    else if (toggle.name.ToLower().Contains("pet"))
    {
      this.currentActivity = eHorseFieldActivity.eHFA_Petting;
    }
    else if (toggle.name.ToLower().Contains("feed"))
    {
      this.currentActivity = eHorseFieldActivity.eHFA_Eating;
      if (this.horseTarget)
        Object.Destroy(this.horseTarget);
      this.horse.target = this.waterTrough.transform;
    }
    if (this.currentActivity == eHorseFieldActivity.eHFA_TargetChase)
    {
      this.targetButton.SetActive(true);
    }
    else
    {
      // Leaving target chase hides the button and parks any existing target on the horse.
      this.targetButton.SetActive(false);
      if (this.horseTarget)
        this.horseTarget.transform.position = this.horse.transform.position;
    }
  }

  public void PlaceTarget()
  {
    Vector3 screenPosition = new Vector3(0.0f, 0.0f, 0.0f);
    if (Input.touchCount > 0)
      screenPosition = Input.GetTouch(0).position;
    else
      screenPosition = Input.mousePosition;
    // Input is read first, but nothing happens outside target chase or while the horse is jumping.
    if (this.currentActivity != eHorseFieldActivity.eHFA_TargetChase || this.horse.currentActivity == eHorseActivity.eHA_Jumping)
      return;
    if (this.horseTarget)
      Object.Destroy(this.horseTarget);
    this.horseTarget = Object.Instantiate<GameObject>(this.targetSpawn);
    this.horse.target = this.horseTarget.transform;
    // The chase starts before the raycast, so on a miss the new target stays where Instantiate
    // placed it.
    this.horse.ChaseTarget();
    Ray ray = this.GetComponent<Camera>().ScreenPointToRay(screenPosition);
    RaycastHit hitInfo;
    if (!Physics.Raycast(ray, out hitInfo, float.MaxValue))
      return;
    Vector3 point = hitInfo.point;
    point.y = 0.0f;
    this.horseTarget.transform.position = point;
  }

  private void LateUpdate()
  {
    if (this.isSwitching)
    {
      this.camSwitchTimer += Time.deltaTime;
      // t passes 1 on the last frame; Vector3.Slerp clamps it, so the camera lands on the holder.
      float t = this.camSwitchTimer / this.camSwitchTime;
      this.transform.position = Vector3.Slerp(this.cameraHolders[this.prevIndex].transform.position, this.cameraHolders[this.cameraIndex].transform.position, t);
      if (this.camSwitchTimer >= this.camSwitchTime)
      {
        this.camSwitchTimer = 0.0f;
        this.isSwitching = false;
      }
    }
    if (!this.horse)
      return;
    // Aims one unit above the horse's origin.
    this.transform.LookAt(this.horse.transform.position + Vector3.up);
  }
}
