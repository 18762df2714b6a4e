/* Stand-in for NGUI's UIButtonColor: tracks a button's state (normal, hover, pressed, disabled)
   from the hover and press events it receives and tweens the target widget's colour to the
   colour of that state; the normal colour is the widget's own colour when the button starts. */
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    protected Color mDefaultColor;
    protected bool mInitDone;
    protected UIWidget mWidget;
    protected State mState = State.Normal;
    protected bool mHovered;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    /// <summary>
    /// The colour of the normal state; setting it repaints the current state.
    /// </summary>
    public Color defaultColor
    {
        get
        {
            if (!mInitDone)
            {
                OnInit();
            }
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone)
            {
                OnInit();
            }
            mDefaultColor = value;
            UpdateColor(false);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void Awake()
    {
        if (!mInitDone)
        {
            OnInit();
        }
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null)
        {
            mDefaultColor = mWidget.color;
        }
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && tweenTarget != null)
        {
            SetState(State.Normal, true);
        }
    }

    protected virtual void OnHover(bool isOver)
    {
        mHovered = isOver;
        if (isEnabled)
        {
            SetState(isOver ? State.Hover : State.Normal, false);
        }
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            if (isPressed)
            {
                SetState(State.Pressed, false);
            }
            else
            {
                SetState(mHovered ? State.Hover : State.Normal, false);
            }
        }
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone)
        {
            OnInit();
        }
        if (mState != state)
        {
            mState = state;
            UpdateColor(instant);
        }
    }

    /// <summary>
    /// Tweens the target widget to the colour of the current state, or sets it at once.
    /// </summary>
    public void UpdateColor(bool instant)
    {
        if (tweenTarget == null || mWidget == null)
        {
            return;
        }
        Color color;
        switch (mState)
        {
            case State.Hover:
                color = hover;
                break;
            case State.Pressed:
                color = pressed;
                break;
            case State.Disabled:
                color = disabledColor;
                break;
            default:
                color = mDefaultColor;
                break;
        }
        TweenColor tween = TweenColor.Begin(tweenTarget, instant ? 0f : duration, color);
        if (instant)
        {
            tween.value = color;
            tween.enabled = false;
        }
    }
}
