using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject[] Canvases;

    /// <summary>
    /// ActivateCanvas(int) shows that menu canvas and hides the others.
    /// </summary>
    public void ActivateCanvas(int index)
    {
        for (int i = 0; i < Canvases.Length; i++)
        {
            Canvases[i].SetActive(i == index);
        }
    }
}
