/*
 * Lets a store entry refresh itself from the given UIStore.
 */
using UnityEngine;

public interface IStoreItem {
	
	void UpdateItem(UIStore store);
}
