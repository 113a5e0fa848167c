/*
 * Shows a tooltip while a collider with tagToActivate is inside this trigger. In manual mode,
 * keyToAction fires the action while the tooltip shows; in automatic mode, entering fires it at
 * once. Either way the tooltip hides before OnTriggerActionTooltip is invoked.
 */
using UnityEngine;
using TMPro;

public class Tooltip : MonoBehaviour
{
    public bool automaticTrigger;
    public string tagToActivate;
    public KeyCode keyToAction;
    public TextMeshProUGUI keyActionText;
    public GameObject tooltipContainer;
    public UnityEngine.Events.UnityEvent OnTriggerActionTooltip;

    private void Awake()
    {
        tooltipContainer.SetActive(false);
        // The label shows the key's enum name, so KeyCode.E prints E.
        keyActionText.text = keyToAction.ToString();
    }

    private void Update()
    {
        // The container's active state stands in for the tagged collider being inside, so the key
        // works only while the tooltip shows.
        if (!automaticTrigger && tooltipContainer.activeSelf && Input.GetKeyDown(keyToAction))
        {
            CallToAction();
        }
    }

    private void ShowTooltip(bool state)
    {
        tooltipContainer.SetActive(state);
    }

    void CallToAction()
    {
        ShowTooltip(false);
        
        OnTriggerActionTooltip.Invoke();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag(tagToActivate))
        {
            if(automaticTrigger)
                CallToAction();
            else
                ShowTooltip(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag(tagToActivate))
        {
            // Leaving hides the tooltip even after the action already hid it.
            ShowTooltip(false);
        }
    }
}
