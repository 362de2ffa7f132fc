/*
 * Store entry view: init binds an item and controller; it exposes its buy button, its item and
 * selection.
 */
using UnityEngine;

public interface IStoreItemRenderer
{
	void init(StoreItem sItem, IStoreController controller);

	GameObject BuyButton { get; }

	StoreItem CurrentStoreItem { get; }

	void setFrameClickDelegate(GarageController.FrameClickHandler item);

	void selectMe();
}
