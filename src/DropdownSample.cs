/*
 * Writes the selected indices of both dropdowns to the text, or shows an error when the
 * placeholder dropdown's value is -1, meaning nothing is chosen.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI text;

    [SerializeField]
    TMP_Dropdown dropdownWithoutPlaceholder;

    [SerializeField]
    TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        text.text = dropdownWithPlaceholder.value > -1 ?
            "Selected values:\n" + dropdownWithoutPlaceholder.value.ToString() + " - " + dropdownWithPlaceholder.value.ToString() :
            "Error: Please make a selection";
    }

}
