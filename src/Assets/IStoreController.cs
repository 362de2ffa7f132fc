/// <summary>
/// Lets a store item renderer subscribe to item-update notifications from its controller.
/// </summary>
public interface IStoreController
{
	event StoreItemRenderer.StoreItemUpdated StoreItemUpdatedEvent;
}
