using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Region : MonoBehaviour
{
    public ObscuredInt allowedNailCount;
    public ObscuredBool allowPlay = true;
    Renderer objRenderer;
    Bounds bounds;
    static GameObject[] objs;
    CreateYourAreaManager createAreaManager;

    void Awake()
    {
        createAreaManager = CreateYourAreaManager.Instance;

        objRenderer = GetComponent<Renderer>();
        objRenderer.enabled = false;
        bounds = objRenderer.bounds;
        objs = GameObject.FindGameObjectsWithTag("localKaleNail");
    }

    void Start()
    {
        OnNailPositionChanged();
    }

    void OnDestroy()
    {
        createAreaManager.OnChangeNailPosition -= OnNailPositionChanged;
    }

    void OnDisable()
    {
        createAreaManager.OnChangeNailPosition -= OnNailPositionChanged;
    }

    void OnEnable()
    {
        createAreaManager.OnChangeNailPosition += OnNailPositionChanged;
    }

    void OnNailPositionChanged()
    {
        int temp = 0;
        foreach (var item in objs)
        {
            if (bounds.Contains(item.transform.position))
                temp++;
        }

        bool boolTemp = (temp > allowedNailCount) ? true : false;
        objRenderer.enabled = boolTemp;
        allowPlay = !boolTemp;
    }
}
