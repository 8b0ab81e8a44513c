using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of a pop-over (a tooltip) that a tap on this object's Button shows next to it and a second
/// tap hides. The panel is a copy of pop_over_prefab made on the first tap; onPopOverInit fills it
/// each time it opens and sets parent_transform, the object it is shown on.
/// </summary>
public class PopOver : MonoBehaviour
{
    public Transform pop_over_prefab;
    protected Transform pop_over_transform;
    protected Transform parent_transform;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(togglePopOver);
    }

    public void togglePopOver()
    {
        if (pop_over_transform != null && pop_over_transform.gameObject.activeSelf)
        {
            pop_over_transform.gameObject.SetActive(false);
            return;
        }
        if (pop_over_transform == null)
        {
            pop_over_transform = Instantiate(pop_over_prefab);
        }
        parent_transform = transform;
        onPopOverInit();
        pop_over_transform.SetParent(parent_transform, false);
        pop_over_transform.gameObject.SetActive(true);
    }

    protected virtual void onPopOverInit()
    {
    }
}
