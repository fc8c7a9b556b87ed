/*
 * Limits how many objects tagged "localKaleNail" a zone may hold. Once in Start, and whenever
 * CreateYourAreaManager raises OnChangeNailPosition, it counts nails inside its cached bounds. If
 * the count is above allowedNailCount (e.g. 3 against 2), it shows its renderer and clears
 * allowPlay.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Region : MonoBehaviour
{
    public ObscuredInt allowedNailCount;
    public ObscuredBool allowPlay = true;
    Renderer objRenderer;
    Bounds bounds;
    /// <summary>
    /// Static, so all Region instances share one array; each Awake refills it, and nails created
    /// later are not counted.
    /// </summary>
    static GameObject[] nails;
    CreateYourAreaManager createAreaManager;

    void Awake()
    {
        createAreaManager = CreateYourAreaManager.Instance;

        objRenderer = GetComponent<Renderer>();
        objRenderer.enabled = false;
        bounds = objRenderer.bounds;
        nails = GameObject.FindGameObjectsWithTag("localKaleNail");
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
        int nailCount = 0;
        foreach (var item in nails)
        {
            if (bounds.Contains(item.transform.position))
                nailCount++;
        }

        bool tooManyNails = (nailCount > allowedNailCount) ? true : false;
        objRenderer.enabled = tooManyNails;
        allowPlay = !tooManyNails;
    }
}
