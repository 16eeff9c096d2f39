/*
 * Sprite button driven by mouse messages and an optional keyboard shortcut. Awake links the
 * H_UI_image on the same object, giving it any 2D box, 2D circle or sphere collider, and links an
 * H_UI_label on the first child. It then builds a click wrapper, which toggles the checkbox sprite
 * and calls DelegateAction or DisabledDelegateAction, and a held wrapper, which calls
 * DownedDelegateAction. The mouse handlers also write the shared H_input flags.
 */
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine;

public class H_UI_button : MonoBehaviour
{
    /// <summary>
    /// Флаг "была ли кнопка включена при старте".
    /// </summary>
    public bool StartEnabled = true;
    /// <summary>
    /// Слой рендеринга (не работает).
    /// </summary>
    public int Activate_UI_Layer = -1;
    /// <summary>
    /// Скейл фокусированной кнопки (отрабатывает только в классе)
    /// </summary>
    public float FocusedButtonScale = 1.05f;

    void Awake()
    {
        if (Activate_UI_Layer_Previous)
        {
            Activate_UI_Layer = -1;
        }
        AUTO_MyRender = GetComponent<SpriteRenderer>();
        AUTO_StateNormal = AUTO_MyRender.sprite;

        AUTO_MyCase = GetComponent<H_UI_image>();

        if (transform.childCount != 0 && transform.GetChild(0).GetComponent<H_UI_label>() != null)
        {
            AUTO_Label = transform.GetChild(0).GetComponent<H_UI_label>();
        }

        // H_UI_image keeps these colliders off until it is shown.
        if (AUTO_MyCase != null)
        {
            if (GetComponent<BoxCollider2D>() != null)
            {
                AUTO_MyCase.SetBoxCollision(GetComponent<BoxCollider2D>());
            }
            if (GetComponent<CircleCollider2D>() != null)
            {
                AUTO_MyCase.SetCircleCollision(GetComponent<CircleCollider2D>());
            }
            if (GetComponent<SphereCollider>() != null)
            {
                AUTO_MyCase.SetSphereCollision(GetComponent<SphereCollider>());
            }
        }

        // The click sound plays whether or not the button is enabled, and the checkbox toggles
        // only when StateOFF is set and ManualCheckBoxControlling is off.
        StandartDelegateAction = delegate ()
        {
            if (IsEnable)
            {
                if (!ManualCheckBoxControlling && StateOFF != null)
                {
                    SetChecedState(!State);
                }
                if (DelegateAction != null)
                {
                    DelegateAction();
                }
            }
            else
            {
                if (DisabledDelegateAction != null)
                {
                    DisabledDelegateAction();
                }
            }
            if (ClickSound != null)
            {
                AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero);
            }
        };
        StandartDownedDelegateAction = delegate ()
        {
            if (IsEnable)
            {
                if (DownedDelegateAction != null)
                {
                    DownedDelegateAction();
                }
            }
        };

        // Applies the initial checked sprite, which is true by default.
        if (StateOFF != null)
        {
            SetChecedState(State);
        }
        // SetEnabled only writes on a change, so IsEnable is preset to the opposite value to make
        // this first call take effect.
        IsEnable = !StartEnabled;
        SetEnabled(StartEnabled);
        // With no shortcut (KeyCode.None), Update has nothing to poll, so the component is
        // switched off, and SetVisible keeps that rule.
        if (ShortCut == 0)
        {
            enabled = false;
        }
    }

    public void SetVisible(bool vis)
    {
        if (!vis)
        {
            enabled = false;
        }
        else
        {
            enabled = ShortCut != 0;
        }
        // Requires an H_UI_image on the same object.
        AUTO_MyCase.SetVisible(vis);
        if (AUTO_Label != null)
        {
            AUTO_Label.SetVisible(vis);
        }
    }

    public void ActDowned()
    {
        if (gameObject.activeSelf)
        {
            StandartDownedDelegateAction();
        }
    }
    public void ActClick()
    {
        // Calls are ignored while the GameObject is inactive.
        if (gameObject.activeSelf)
        {
            StandartDelegateAction();
        }
    }
    public bool GetEnabled()
    {
        return IsEnable;
    }
    public void SetEnabled(bool Ena)
    {
        if (IsEnable != Ena)
        {
            IsEnable = Ena;
        }
    }
    public bool GetCheckedState()
    {
        return State;
    }
    /// <summary>
    /// True shows the sprite found at Awake, and false shows StateOFF.
    /// </summary>
    public void SetChecedState(bool Check)
    {
        State = Check;
        if (Check)
        {
            AUTO_MyRender.sprite = AUTO_StateNormal;
        }
        else
        {
            AUTO_MyRender.sprite = StateOFF;
        }
    }

    void Update()
    {
        // Keys only count once the sprite is mostly faded in: with a target alpha of 1, a rendered
        // alpha of 0.2 is ignored and 0.3 is accepted.
        if (AUTO_MyRender.color.a > AUTO_MyCase.GetColor().a * 0.25f)
        {
            // Releasing the key fires the click, and holding it fires the held action every frame.
            if (Input.GetKeyUp(ShortCut))
            {
                ActClick();
            }
            if (Input.GetKey(ShortCut))
            {
                ActDowned();
            }
        }
    }

    private void OnMouseDown()
    {
        ActDowned();
        H_input.OnGui = true;
    }

    private void OnMouseExit()
    {
        H_input.OverGui = false;
        H_input.OnGui = false;
    }
    private void OnMouseOver()
    {
        H_input.OverGui = true;
        // Moving onto the button with the mouse already pressed also fires the held action each
        // frame.
        if (H_input.Downed[0] || H_input.Down[0])
        {
            ActDowned();
            H_input.OnGui = true;
        }
    }

    private void OnMouseUpAsButton()
    {
        // Clears the shared pressed flag before the click runs.
        H_input.Downed[0] = false;
        ActClick();
    }

    private H_Core.H_delegate StandartDelegateAction;
    private H_Core.H_delegate StandartDownedDelegateAction;
    public H_Core.H_delegate DelegateAction;
    public H_Core.H_delegate DownedDelegateAction;
    public H_Core.H_delegate DisabledDelegateAction;
    private bool IsEnable;
    private bool State = true;

    public KeyCode ShortCut;
    public AudioClip ClickSound;
    public bool ManualCheckBoxControlling;
    public Sprite StateOFF;
    public bool Activate_UI_Layer_Previous;

    Sprite AUTO_StateNormal;
    public SpriteRenderer AUTO_MyRender;
    public H_UI_image AUTO_MyCase;
    public H_UI_label AUTO_Label;
}
