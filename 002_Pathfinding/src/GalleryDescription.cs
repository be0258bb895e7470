using UnityEngine;
using UnityEngine.UI;

public class GalleryDescription : MonoBehaviour
{
    [SerializeField]
    CanvasGroup canvasGrp = default;

    [SerializeField]
    Text descriptionText = default;

    // Start is called before the first frame update
    void Start()
    {
        // Starts hidden and empty; only alpha changes, so raycasts are not blocked while hidden.
        Close();

        descriptionText.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Open(string txt)
    {
        descriptionText.text = txt;

        canvasGrp.alpha = 1;
    }

    public void Close()
    {
        canvasGrp.alpha = 0;
    }
}
