/*
 * Applies optional uppercasing and word wrapping to the text of an exSpriteFont on the same
 * object, and sets the font's top and bottom gradient colors together. Start reapplies the font's
 * own text so the settings take effect at load; later text gets the same treatment through
 * SetText(string).
 */
using UnityEngine;
using System.Collections.Generic;

public class MJTextObject : MonoBehaviour
{
    private exSpriteFont spriteFontManager;
    /// <summary>
    /// Line width for wrapping; zero or less leaves the text unwrapped.
    /// </summary>
    public int MaxChars = 0;
    public bool ForceUpperCase = false;

    void Start()
    {
        this.spriteFontManager = this.GetComponent<exSpriteFont>();
        this.SetText();
    }

    public void SetText()
    {
        this.SetText(this.spriteFontManager.text);
    }

    public void SetText(string pText)
    {
        string text = pText;
        // Uppercasing runs first, so wrapping measures the final characters.
        if (this.ForceUpperCase)
        {
            text = text.ToUpper();
        }
        if (this.MaxChars > 0)
        {
            text = WrapTextWithMaxChars(text, this.MaxChars);
            // Wrapped text needs multiline rendering for its newlines to show.
            this.spriteFontManager.useMultiline = true;
        }
        this.spriteFontManager.text = text;
    }

    /// <summary>
    /// Keeps the RGB of both gradient colors and replaces only their alpha.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        this.spriteFontManager.botColor = new Color(this.spriteFontManager.botColor.r, this.spriteFontManager.botColor.g, this.spriteFontManager.botColor.b, alpha);
        this.spriteFontManager.topColor = new Color(this.spriteFontManager.topColor.r, this.spriteFontManager.topColor.g, this.spriteFontManager.topColor.b, alpha);
    }

    public void SetColor(Color pColor)
    {
        this.spriteFontManager.botColor = pColor;
        this.spriteFontManager.topColor = pColor;
    }

	public void SetColor(Color pColor, float alpha)
    {
        this.spriteFontManager.botColor = new Color(pColor.r, pColor.g, pColor.b, alpha);
        this.spriteFontManager.topColor = new Color(pColor.r, pColor.g, pColor.b, alpha);
    }

    /// <summary>
    /// A Color built from three values has alpha 1.
    /// </summary>
    public void SetColor(float r, float g, float b)
    {
        this.spriteFontManager.botColor = new Color(r, g, b);
        this.spriteFontManager.topColor = new Color(r,g,b);
    }

    public void SetColor(float r, float g, float b, float a)
    {
        this.spriteFontManager.botColor = new Color(r, g, b, a);
        this.spriteFontManager.topColor = new Color(r, g, b, a);
    }

    /// <summary>
    /// Fills lines greedily without counting the joining space, so a line can reach pMaxChars + 1
    /// characters: with limit 4, "aa bb" stays on one line. A word ending in a newline closes the
    /// line after it. Lines are joined with "\n", with none after the last.
    /// </summary>
    private string WrapTextWithMaxChars(string pText, int pMaxChars)
    {
        string[] words = pText.Split(new char[] {' '});
        List<string> lines = new List<string>();

        string currentLine = string.Empty;

        foreach (string word in words)
        {
            if (currentLine.Length > pMaxChars || currentLine.Length + word.Length > pMaxChars)
            {
                lines.Add(currentLine);
                currentLine = string.Empty;
            }

            if (currentLine.Length > 0)
                currentLine += " " + word;
            else
                currentLine += word;

            if (word.Length > 0 && word[word.Length - 1] == '\n')
            {
                lines.Add(currentLine);
                currentLine = string.Empty;
            }
        }

        if (currentLine.Length > 0)
            lines.Add(currentLine);


        string returnText = lines.Count > 0 ? lines[0] : string.Empty;
        for (int i = 1; i < lines.Count; i++)
        {
            returnText += "\n";
            returnText += lines[i];
        }

        return returnText;
    }
}
