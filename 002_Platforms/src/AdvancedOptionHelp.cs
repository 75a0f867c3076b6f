/*
 * Shows help text in a label after Regex.Unescape turns escape sequences, such as a literal \n,
 * into real characters.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class AdvancedOptionHelp : MonoBehaviour
{
    public TMP_Text helpText;

    /// <param name="help">When coding variable, Please use <code>\n</code> when you need to use new line.</param>
    public void Button_OnClick(string help)
    {
        helpText.text = Regex.Unescape(help);
    }
}
