using UnityEngine;

/// <summary>
/// The image helper component on GameManager's image_helper object, which BaseController.imgHelper
/// hands out; the image download, cache and render work itself lives in BaseController.
/// </summary>
public class ImageHelper : MonoBehaviour
{
}
