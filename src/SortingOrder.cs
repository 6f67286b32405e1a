// ReSharper disable once CheckNamespace
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes OnEnable and Update run in the editor too, so with AlwaysUpdate set,
/// inspector changes show at once.
/// </summary>
[ExecuteInEditMode]
public class SortingOrder: MonoBehaviour
{
    public string SortingLayer = "Default";
    public int OrderInLayer;
    public bool AlwaysUpdate;

    private Renderer _render;

    private void OnEnable()
    {
        if (_render == null)
            _render = GetComponent<Renderer>();
        
        SetOrderLayer(OrderInLayer, SortingLayer);
    }

    void Update()
    {
        if (AlwaysUpdate == false)
            return;
        SetOrderLayer(OrderInLayer, SortingLayer);
    }

    public void SetOrderLayer(int orderInlayer, string sortingLayer)
    {
        // The values are stored back so that a later Update with AlwaysUpdate applies them again
        // instead of the old ones.
        OrderInLayer = orderInlayer;
        SortingLayer = sortingLayer;

        _render.sortingOrder = OrderInLayer;
        _render.sortingLayerName = SortingLayer;
    }

    public void SetOrder(int orderInlayer)
    {
        SetOrderLayer(orderInlayer, SortingLayer);
    }
}
