/*
 * Registers six Yarn commands on the runner at Start. "azul", "verde" and "rojo" tint MyImage
 * blue, green or red, and "showPlayer1", "showPlayer2" and "hideAllPlayers" switch which of p1 and
 * p2 is active. The other public methods only write to the log.
 */
using UnityEngine;
using Yarn.Unity;
using UnityEngine.UI;

public class YTController : MonoBehaviour
{
    public DialogueRunner dr;
    public Image MyImage;
    public GameObject p1;
    public GameObject p2;

    // Start is called before the first frame update
    void Start()
    {
        dr.AddCommandHandler("azul", Azulado);
        dr.AddCommandHandler("verde", Verdoso);
        dr.AddCommandHandler("rojo", Rojizo);
        dr.AddCommandHandler("showPlayer1", ShowP1);
        dr.AddCommandHandler("showPlayer2", ShowP2);
        dr.AddCommandHandler("hideAllPlayers", HideAllP);

    }

    public void Saludando()
    {
        Debug.Log("Saludando");
    }
    public void Hablando() 
    {
        Debug.Log("Hablando");
    }

    public void SelectedColor(string nodeName)
    {
        Debug.LogWarning(nodeName);

    }
    public void Azulado()
    {
        MyImage.color = Color.blue;
    }
    public void Verdoso()
    {
        MyImage.color = Color.green;
    }
    public void Rojizo()
    {
        MyImage.color = Color.red;
    }
    /// <summary>
    /// At most one of p1 and p2 is active after any of these three methods.
    /// </summary>
    public void ShowP1()
    {
        p1.SetActive(true);
        p2.SetActive(false);

    }
    public void ShowP2()
    {
        p1.SetActive(false);
        p2.SetActive(true);

    }
    public void HideAllP()
    {
        p1.SetActive(false);
        p2.SetActive(false);
    }


}
