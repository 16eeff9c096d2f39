/*
 * Telegraph shows an area marker that is a line, a cone or a circle, chosen by the Linear and Cone
 * flags. Start destroys the child models the chosen shape does not use and sets scale and
 * material. Every 0.25 s, Update rescans Ship.ShipsArray and stores up to three targets in
 * MyTargets, with a range zone for each in MyTargZone. A target must not be defeated, must be
 * targetable and must differ in FracIndex from the owner given to SetOwner by more than 50. When
 * WithDamage is set and the marker is visible, a timer starts the damage, repeats it on the
 * current targets and ends by destroying or hiding the marker.
 */
using UnityEngine;

public class Telegraph:MonoBehaviour
{
    public bool WithDamage = false; // начать распространение урона по возможности, иначе - просто показ или скрытие
    public float DmgTimer = 0; // интервал времени процесса распространения урона
    public float DmgStartAfterSec = 0; // когда начинать распространение урона
    public H_Core.H_delegate DmgStartAditionalFunc; // доп функция вызванная при старте дамага
    public float DmgFrecSec = 0; // частота наложения урона
    private float DmgFrecTimer = 0; // частота наложения урона таймер
    public bool DmdDestroyAfter = true; // Уничтожить после окончания дамага
    public float DmgEndAfterSec = 0; // когда прекратить распространение урона
    public int DmgCase = 0;
    public int DmgPars = 0;
    public int DmgTeam = 0;
    public bool DmgFromMe = false;
    public bool Linear = false;
    public bool Cone = false; // форма поражения, если обе свойства false, то поражение круговое, иначе - коническое
    public float Radius = 0; // дальнобойность
    private float RadiusSqr = 0; // квадрат R
    private float RadiusNoSqr = 0; // линейный R
    public float WideGrad = 0; // ширина конуса
    private float WideRadians = 0; // ширина конуса
    public bool StartVisiblity = false;
    public bool GetVisiblity = false; // true если телеграф отображён
    public Ship[] MyTargets = new Ship[3]; // три цели
    public int[] MyTargZone = new int[3]; // 0 - ближняя, 1 - дальняя, 2 - дальнейшая
    private float TimerScan = 0; // частота перессчётов целей
    public Material Tel_Cone_RAD;
    public GameObject Circle;
    public GameObject Wide;
    public GameObject Mid;
    public GameObject Thin;
    private Renderer r;
    private Transform shipTransform = null;
    private bool frontCannons = false;
    private Ship myShip;
    private bool allowShow = true;
    /// <summary>
    /// Collects renderers in the order self, Circle, Wide, Mid, Thin. Entries that are null or
    /// already destroyed by Start fail the Unity bool check and are skipped.
    /// </summary>
    public Renderer[] TelegraphRenderers {
        get { // так как телеграф - родительский объект дял моделей, которые имеют собственные компоненты, то приходится собирать их в массив
            GameObject[] objs = new[] { base.gameObject, Circle, Wide, Mid, Thin };
            System.Collections.Generic.List<Renderer> allR = new System.Collections.Generic.List<Renderer>();
            for (int i = 0; i < objs.Length; i++) {
                if (objs[i]) {
                    Renderer R = objs[i].GetComponent<Renderer>();
                    if (R) {
                        allR.Add(R);
                    }
                }
            }
            return allR.ToArray();
        }
    }
    /// <summary>
    /// With no owner set, the faction filter in Update is skipped and any non-defeated, targetable
    /// ship qualifies.
    /// </summary>
    public void SetOwner( Ship ship ) {
        myShip = ship;
    }
    private void Start() {
        r = GetComponent<Renderer>();
        if (!Linear) {
            Tel_Cone_RAD = Instantiate(Tel_Cone_RAD); // выделяем отдельный материал для каждого телеграфа, чтоб в одних не просочилась перекраска в другие
            if (Cone) {
                if (Circle!=null) {
                    DestroyImmediate(Circle);
                }
                SetParams_Cone((float)Radius, (float)WideGrad);
            }
            else {
                DestroyImmediate(Wide);
                DestroyImmediate(Mid);
                DestroyImmediate(Thin);
                SetParams_Circle((float)Radius);
            }
        }
        else {
            DestroyImmediate(Wide);
            DestroyImmediate(Mid);
            DestroyImmediate(Thin);
        }
        // GetVisiblity is set to the opposite value first so that SetVisible's change check passes
        // and the renderers really get the starting state.
        GetVisiblity = !StartVisiblity;
        SetVisible(StartVisiblity);
        SetColor();
        // With an AditionalCanons component and a parent, Update copies the parent's yaw each
        // frame, turned by 180 degrees for front cannons.
        var additCannonsONTelegraph = GetComponent<AditionalCanons>();
        if (additCannonsONTelegraph != null) {
            if (transform.parent != null) {
                shipTransform = transform.parent;
                frontCannons = additCannonsONTelegraph.isFrontCannons;
            }
        }
    }
    
    /// <summary>
    /// allowShow is forced true so SetVisible is not blocked, and only then stored.
    /// AllowShow(false) therefore hides the marker and makes later SetVisible calls no-ops until
    /// AllowShow(true).
    /// </summary>
    public void AllowShow(bool allow){ // Для того, чтоб полностью выключить показ телеграфа. Если show true, то телеграф включит SetViz с коректировкой на allowShow
        allowShow = true;
        SetVisible(allow);
        allowShow = allow;
    }
    /// <summary>
    /// Acts only on an actual change. The line shape toggles its own renderer and each child's
    /// SpriteRenderer, the cone toggles its three models, and the circle toggles Circle.
    /// </summary>
    public void SetVisible( bool Vis ) {
        if(!allowShow) return;
        if (GetVisiblity != Vis) {
            GetVisiblity = Vis;
            if (Linear) {
                if (MyTargets[0] != null && MyTargets[0].MyMarker != null && Vis) {
                    MyTargets[0].ChangeMyAimState(false);// форсируем проверку метки.
                }
                GetComponent<Renderer>().enabled = Vis;
                for (int i = 0; i < transform.childCount; i++) {
                    ((Renderer)transform.GetChild(i).GetComponent<SpriteRenderer>()).enabled = Vis;
                }
            }
            else if (Cone) {
                Wide.GetComponent<Renderer>().enabled = Vis;
                Mid.GetComponent<Renderer>().enabled = Vis;
                Thin.GetComponent<Renderer>().enabled = Vis;
            }
            else {
                Circle.GetComponent<Renderer>().enabled = Vis;
            }
        }
    }
    public void SetParams_Circle( float _Radius ) {
        Cone = false;
        Radius = _Radius;
        RadiusSqr = Radius * Radius;
        RadiusNoSqr = Radius;
        // X and Z scale equal the radius; for example, radius 12 gives (12, 1, 12).
        transform.localScale = new Vector3(Radius, 1, Radius);
        Circle.GetComponent<Renderer>().material = Tel_Cone_RAD;
    }
    public void SetParams_Cone( float _Radius, float WideGraduses ) {
        WideGrad = WideGraduses;
        // The width is clamped to at least 0.5 degrees.
        if (WideGrad<0.5f) {
            WideGrad = 0.5f;
        }
        // Converts the width plus a 2 degree margin to radians; for example, WideGrad 30 gives 32
        // / 180 * π ≈ 0.5585.
        WideRadians = (WideGrad + 2) / 180 * (float)H_math.PI;
        Radius = _Radius;
        RadiusNoSqr = Radius;
        RadiusSqr = RadiusNoSqr * RadiusNoSqr;
        // Only one cone model is active: Thin below 16.52 degrees, Mid below 34.39, otherwise
        // Wide. Its texture X offset is 0.5 - WideGrad / 69; for example, 30 degrees picks Mid
        // with an offset of about 0.0652.
        if (WideGrad < 16.52f) {
            Wide.SetActive(false);
            Mid.SetActive(false);
            Thin.SetActive(true);
            Thin.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.5f - WideGrad / 69, 0));
        }
        else if (WideGrad < 34.39f) {
            Wide.SetActive(false);
            Mid.SetActive(true);
            Thin.SetActive(false);
            Mid.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.5f - WideGrad / 69, 0));
        }
        else {
            Wide.SetActive(true);
            Mid.SetActive(false);
            Thin.SetActive(false);
            Wide.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.5f - WideGrad / 69, 0));
        }
        if (this !=null) {
            transform.localScale = new Vector3(Radius, 1, Radius);
        }
    }
    public void SetParams_Line( float _Range, float Wide ) {
        // In line mode WideGrad holds the line width, a tenth of Wide; for example, Wide 20 gives
        // 2. The line scan accepts a sideways offset below half of it plus 0.3.
        WideGrad = Wide * 0.1f;
        Radius = _Range;
        RadiusNoSqr = Radius;
        RadiusSqr = RadiusNoSqr * RadiusNoSqr;
        transform.localScale = new Vector3(WideGrad, 2.7f, _Range); // координата Z равна дистанции
    }
    private void Update() {
        // Pitch and roll are zeroed every frame so the marker stays flat, and only the yaw is
        // kept.
        var rotation = transform.rotation.eulerAngles;
        rotation.x = 0;
        rotation.z = 0;
        if (shipTransform != null) {
            rotation.y = shipTransform.rotation.eulerAngles.y;
            if (frontCannons) {
                rotation.y -= 180;
            }
        }
        transform.rotation = Quaternion.Euler(rotation);
        // The target slots are cleared at each scan, so MyTargets only ever holds the latest
        // scan's results.
        TimerScan += Time.deltaTime;
        if (TimerScan > 0.25f) {
            TimerScan = 0;
            if (Linear) {
                if (MyTargets[0] != null && MyTargets[0].MyMarker != null) {
                    MyTargets[0].ChangeMyAimState(false); // форсируем проверку метки происходит только у цели в фокусе, а цели по бокам всегда меняются
                }
            }
            // ищем до трёх целей в зоне телеграфа
            for (int i = 0; i < 3; i++) {
                MyTargets[i] = null;
                MyTargZone[i] = 0;
            }
            int count = 0;
            var Len = Ship.ShipsArray.Length;
            if (Linear) {
                // The line shape scans only while visible; the cone and circle scan even when
                // hidden.
                if (GetVisiblity) {
                    for (int i = 0; i < Len; i++) {
                        Ship sArr = Ship.ShipsArray[i];
                        if (!sArr.DEFEATED && sArr.canBeTargeted) {
                            if (myShip == null || Mathf.Abs((sArr.FracIndex - myShip.FracIndex)) > 50) {
                                float XX = sArr.transform.position.x - transform.position.x; // приращения координат цели относительно телеграфа
                                float YY = sArr.transform.position.z - transform.position.z;
                                // Degrees are turned into radians with 0.017453292. After rotating
                                // by the negated yaw plus H_math.PI05, the test below treats XX as
                                // the distance along the line and YY as the sideways offset.
                                H_math.RotPointInLocalSpace_optSinCos(ref XX, ref YY, -transform.rotation.eulerAngles.y * 0.017453292f + H_math.PI05); // переводим в локальное пространство телеграфа
                                if (XX > 0 && XX < Radius && Mathf.Abs(YY) < WideGrad * 0.5f + 0.3f) { // цель внутри линии: по длине Radius, по ширине половина WideGrad + 0.3f
                                    // Zones split the length into thirds; for example, with Radius
                                    // 30, XX below 9.99 is zone 0, below 20.01 is zone 1, and the
                                    // rest is zone 2.
                                    if (XX < Radius * 0.333f) {
                                        MyTargZone[count] = 0;
                                    }
                                    else if (XX < Radius * 0.667f) {
                                        MyTargZone[count] = 1;
                                    }
                                    else {
                                        MyTargZone[count] = 2;
                                    }
                                    MyTargets[count] = sArr;
                                    count++;
                                    if (count == 3) {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (Cone) {
                for (int i = 0; i < Len; i++) {
                    Ship sArr = Ship.ShipsArray[i];
                    if (sArr != null && !sArr.DEFEATED && sArr.canBeTargeted) {
                        if (myShip == null || Mathf.Abs(sArr.FracIndex - myShip.FracIndex) > 50) {
                            var distance = H_math.FindDistance2D(new Vector2(transform.position.x, transform.position.z), new Vector2(sArr.transform.position.x, sArr.transform.position.z));
                            // The distance must be below the radius and above 0.01, so a ship at
                            // the marker's own position is skipped.
                            if (distance < RadiusNoSqr && distance > 0.01f) {
                                // A ship is taken when the angle helper returns 0 for the bearing
                                // to the ship against the marker's yaw in radians, with
                                // WideRadians as the width.
                                if (H_math.AngularInterpol_RAD_noTimeFactor(H_math.GetAngle2D(sArr.transform.position.x, sArr.transform.position.z, transform.position.x, transform.position.z), transform.rotation.eulerAngles.y / 180 * H_math.PI, WideRadians) == 0) {
                                    MyTargets[count] = sArr;
                                    // Zone limits are Radius times 0.3334, 0.6668 and 1.0002; for
                                    // example, with Radius 30 they are 10.002, 20.004 and 30.006.
                                    // Since the distance is already below the radius, the last
                                    // case catches the rest.
                                    if (distance < Radius * 0.1667f * 2) {
                                        MyTargZone[count] = 0;
                                    }
                                    else if (distance < Radius * 0.1667f * 4) {
                                        MyTargZone[count] = 1;
                                    }
                                    else if (distance < Radius * 0.1667f * 6) {
                                        MyTargZone[count] = 2;
                                    }
                                    count++;
                                    if (count == 3) {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else {
                for (int i = 0; i < Len; i++) {
                    Ship sArr = Ship.ShipsArray[i];
                    if (sArr != null && !sArr.DEFEATED && sArr.canBeTargeted) {
                        if (myShip == null || Mathf.Abs(sArr.FracIndex - myShip.FracIndex) > 50) {
                            // The result is compared with RadiusSqr, not Radius. Circle targets
                            // keep the zone 0 set at the start of the scan.
                            if (H_math.FindDistance2D_opt(new Vector2(transform.position.x, transform.position.z), new Vector2(sArr.transform.position.x, sArr.transform.position.z)) < RadiusSqr) {
                                MyTargets[count] = sArr;
                                count++;
                                if (count == 3) {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        if (WithDamage && GetVisiblity) {
            // Records whether the start time had not yet passed before this frame's increment, so
            // DmgStartAditionalFunc fires once, on the crossing frame. For example, with a start
            // of 1.0, a timer going from 0.98 to 1.01 triggers it.
            var NonDmgTimer = DmgTimer <= DmgStartAfterSec;
            DmgTimer += Time.deltaTime;
            if (DmgTimer > DmgStartAfterSec) {                
                if (NonDmgTimer) {
                    if (DmgStartAditionalFunc != null) {
                        DmgStartAditionalFunc();
                    }
                }
                // DmgFrecTimer starts at 0, so the first hit lands on the first frame past the
                // start time, then once every DmgFrecSec.
                DmgFrecTimer -= Time.deltaTime;
                if (DmgFrecTimer < 0) {
                    DmgFrecTimer = DmgFrecSec;
                    for (int i = 0; i < 3; i++) {
                        if (MyTargets[i] != null) {
                            // Damages up to three targets from the latest scan and resets each
                            // one's zone to 0.
                            MyTargets[i].DamageShip(DmgCase, DmgPars, DmgTeam, 0, true, DmgFromMe);
                            MyTargZone[i] = 0;
                        }
                    }
                }
            }
            // Without destruction, the marker hides and resets both timers. A later
            // SetVisible(true) then reruns the sequence from the start, including the start
            // callback.
            if (DmgTimer > DmgEndAfterSec) {
                if (DmdDestroyAfter) {
                    Destroy(gameObject);
                    return;
                }
                else {
                    SetVisible(false);
                    DmgTimer = 0;
                    DmgFrecTimer = 0;
                }
            }
        }
    }
    /// <summary>
    /// Applies the color with RGBA 69, 176, 212 and alpha 20 to _TintColor on each renderer from
    /// TelegraphRenderers. This happens only when the direct parent has a Ship whose is_Me is set.
    /// </summary>
    private void SetColor() { // перекрашиваем только телеграфы своего корабля
        var clr = new Color32(69, 176, 212, 20);
        if (transform.parent) {
            var mShip = transform.parent.GetComponent<Ship>();
            if (mShip) {
                if (mShip.is_Me) {
                    foreach (var rendererX in TelegraphRenderers) {
                        rendererX.material.SetColor("_TintColor", clr);
                    }
                }
            }
        }
    }
}
