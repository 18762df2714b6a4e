/* Stand-in for NGUI's UIInput: a text field that keeps its value and shows it on its label. It is
   selected through UICamera's selected object (or a direct OnSelect); while selected, the text the
   engine reports as typed this frame (Input.inputString) is inserted character by character
   through onValidate, and a return character submits. Changes run onChange, a submit runs
   onSubmit, with UIInput.current set to the field. */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>
    /// Returns the character to insert for the one typed at charIndex, or 0 to refuse it.
    /// </summary>
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    /// <summary>
    /// The field whose delegates are running.
    /// </summary>
    public static UIInput current;

    /// <summary>
    /// The field that holds the keyboard focus.
    /// </summary>
    public static UIInput selection;

    public UILabel label;
    public OnValidate onValidate;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = string.Empty;

    public string value
    {
        get { return mValue; }
        set
        {
            string text = value ?? string.Empty;
            if (mValue == text)
            {
                return;
            }
            mValue = text;
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value)
            {
                if (isSelected)
                {
                    UICamera.selectedObject = null;
                }
            }
            else
            {
                UICamera.selectedObject = gameObject;
            }
        }
    }

    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected)
        {
            selection = this;
        }
        else if (selection == this)
        {
            selection = null;
        }
    }

    protected virtual void OnDisable()
    {
        if (selection == this)
        {
            selection = null;
        }
    }

    protected virtual void Update()
    {
        if (!isSelected)
        {
            return;
        }
        string typed = Input.inputString;
        if (!string.IsNullOrEmpty(typed))
        {
            Insert(typed);
        }
    }

    /// <summary>
    /// Appends the typed characters that onValidate accepts; a return character submits instead.
    /// </summary>
    protected virtual void Insert(string text)
    {
        StringBuilder sb = new StringBuilder(mValue);
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '\n' || c == '\r')
            {
                value = sb.ToString();
                Submit();
                return;
            }
            if (c == '\b')
            {
                if (sb.Length > 0)
                {
                    sb.Length -= 1;
                }
                continue;
            }
            if (onValidate != null)
            {
                c = onValidate(sb.ToString(), sb.Length, c);
            }
            if (c != 0)
            {
                sb.Append(c);
            }
        }
        value = sb.ToString();
    }

    public void Submit()
    {
        if (NGUITools.GetActive(this) && current == null)
        {
            EventDelegate.Execute(onSubmit, this, ref current);
        }
    }

    void UpdateLabel()
    {
        if (label != null)
        {
            label.text = mValue;
        }
    }

    void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            EventDelegate.Execute(onChange, this, ref current);
        }
    }
}
