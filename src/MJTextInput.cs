/*
 * Makes an exSpriteFont label editable. Pressing a collider placed over the label opens the
 * on-screen keyboard, and while editing, each frame copies typed text into the label with a
 * blinking caret. On devices the text comes from TouchScreenKeyboard, in the editor from
 * Input.inputString. A press outside the area ends editing, and an empty result falls back to the
 * label's starting text.
 */
using UnityEngine;

public class MJTextInput : MJBase {
    public static MJTextInput _instance;
    public Vector3 textArea = new Vector3(200, 40, 1);
    /// <summary>
    /// Maximum text length; a negative value means unlimited.
    /// </summary>
    public int maxLength = -1;

    /// <summary>
    /// The label's starting text. It is shown whenever the entered text is empty and cleared when
    /// editing opens.
    /// </summary>
    public string _defaultText;

    private string _text = string.Empty;
    private string _marker = string.Empty;

    private GameObject _inputArea;
    private BoxCollider _inputAreaBox;

    private exSpriteFont _textField;
    private bool _isEditing;
    private TouchScreenKeyboard _keyboard;

    public static MJTextInput instance
    {
        get
        {
            MJSingletonManager.FindOrCreateSingletonFor(ref _instance);
            return _instance;
        }
    }

    /// <summary>
    /// Setting text redraws the label through SetText, which on a device with an open keyboard
    /// replaces the value with the keyboard's text.
    /// </summary>
    public string text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
            SetText();
        }
    }

    // Use this for initialization
    void Awake()
    {
        this._textField = this.GetComponent<exSpriteFont>();

        // The click area is a separate child with a BoxCollider of textArea size on this object's
        // layer, so MJInput's raycast can hit it. It is shifted right by half its width to span
        // rightward from the label's origin: with x = 200 it is centred at 100 and covers 0 to
        // 200.
        this._inputArea = new GameObject("inputArea");
        this._inputArea.AddComponent(typeof(BoxCollider));
        this._inputArea.transform.parent = this.transform;
        this._inputArea.layer = this.gameObject.layer;
        this._inputAreaBox = this._inputArea.GetComponent<BoxCollider>();
        this._inputAreaBox.size = this.textArea;
        this._inputArea.transform.localPosition = Vector3.right * (this._inputAreaBox.size.x / 2);

        this._defaultText = this._textField.text;
        this._text = this._defaultText;

        // A PRESS on the area opens editing if the object is visible.
        MJInput.AddListener(MJInput.EventType.PRESS, this._inputArea, this.OnClick, true);

        SetText();
    }

    // Update is called once per frame
    void Update()
    {
        // While editing, a press that hits anything other than the area, or nothing, closes
        // editing. SetText then runs every frame to pick up typed text.
        if (this.isVisible && this._isEditing)
        {
            if (Input.GetMouseButtonDown(0))
            {
                GameObject hitObject = MJInput.DoRaycastThroughActiveCameras();
                Debug.Log("MJTextInput::Update: " + hitObject);
                if (hitObject != this._inputArea)
                {
                    this.Close();
                }
            }

            SetText();
        }
    }

    /// <summary>
    /// Clears the placeholder so typing starts empty, opens the device keyboard with its own input
    /// field hidden, and starts the caret blinking every 0.3 seconds. Cancelling first keeps
    /// repeated Open calls from stacking blink timers.
    /// </summary>
    public void Open()
    {
        this._isEditing = true;
        TouchScreenKeyboard.hideInput = true;
        if (this._text == this._defaultText) this._text = string.Empty;
        this._keyboard = TouchScreenKeyboard.Open(this._text, TouchScreenKeyboardType.Default, true, false, false, false, this._text);
        CancelInvoke("UpdateText");
        InvokeRepeating("UpdateText", 0, 0.3f);
    }

    /// <summary>
    /// Drops the keyboard and the caret and restores the default text if nothing was entered.
    /// </summary>
    public void Close()
    {
        this._isEditing = false;
        CancelInvoke("UpdateText");
        this._keyboard = null;
        this._marker = string.Empty;
        if (this._text == string.Empty) this._text = this._defaultText;
        this.SetText();
    }

    /// <summary>
    /// Toggles the caret between "|" and empty on each call.
    /// </summary>
    protected void UpdateText()
    {
        if (this._isEditing)
        {
            if (this._marker == string.Empty)
                this._marker = "|";
            else
                this._marker = string.Empty;

            // Only redraws the caret; input is read once a frame in Update.
            this._textField.text = this.text + this._marker;
        }
    }

    protected void SetText()
    {
        // Device text is accepted only while shorter than maxLength; the default -1 sets no limit.
        if (!Application.isEditor && this._keyboard != null && (this.maxLength < 0 || this._keyboard.text.Length < this.maxLength))
        {
            this._text = this._keyboard.text;
        }

        // In the editor, typed characters are read only while editing.
        if (Application.isEditor && this._isEditing)
        {
            this.GetTextFromKeyboard();
        }

        this._textField.text = this.text + this._marker;
    }

    /// <summary>
    /// Editor input: a backspace removes the last character, and any other input adds only the
    /// first character typed this frame.
    /// </summary>
    protected void GetTextFromKeyboard()
    {
        if (Input.inputString == "\b" && this._text.Length > 0)
        {
            this._text = this._text.Substring(0, this._text.Length - 1);
        }
        else if (Input.inputString != "\b" && Input.inputString.Length > 0)
        {
            string nextText = this._text + Input.inputString.Substring(0, 1);
            // Allows at most maxLength characters; with -1 any number.
            if (this.maxLength < 0 || nextText.Length < this.maxLength + 1)
            {
                this._text = this._text + Input.inputString.Substring(0, 1);
            }
        }
    }

    protected void OnClick(MJInputEvent response)
    {
        Debug.Log("MJTextInput::OnClick: " + response);
        if (this.isVisible)
        {
            this.Open();
        }
    }
}
