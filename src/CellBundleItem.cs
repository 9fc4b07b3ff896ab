/*
 * Holds the quantity and title labels of one bundle slot, which CellBundle writes directly or
 * through Init.
 */
using UnityEngine;

public class CellBundleItem : MonoBehaviour {

	#region Editor values
    [SerializeField] public UILabel Quantity;
    [SerializeField] public UILabel Title;
    #endregion

    #region Public methods
    public void Init(string quantity, string title)
    {
        Quantity.text = quantity;
        Title.text = title;
    }
    #endregion
}
