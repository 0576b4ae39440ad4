/*
 * Purchase button for a collection set, built on the store's in-app purchase item. While a
 * purchase runs it disables the collections page buttons, the scroll view and the container
 * buttons. It re-enables them when the purchase succeeds or fails.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRex.Store;

public class cCollectionSetPurchase : cStoreItemIAP
{
	void Start()
	{
		Button button = GetComponent<Button>();
		
		if ( (bool)button ) {
			// Buttons are disabled on the click itself.
			button.onClick.AddListener( SetButtonsInteractableFalse );
		}		
		else {
			Debug.LogError( "Missing button component on " + gameObject.name, gameObject );
		}
	}
	
	public override void PurchaseItem()
	{
		// A request made while any purchase is running returns before the buttons or the base
		// purchase are touched.
		if( cFatStoreManager.GetInstance().IsAnyPurchaseInProgress() )
		{
			// Already purchasing something; ignore this message.
			return;
		}

		SetButtonsInteractable( false );
		base.PurchaseItem();
	}

	protected override void After_PurchaseSuccess()
	{
		SetButtonsInteractable( true );
	}

	protected override void After_PurchaseFailed()
	{
		SetButtonsInteractable( true );
	}

	public void SetButtonsInteractableFalse()
	{
		SetButtonsInteractable( false );
	}

	public void SetButtonsInteractable( bool bInteractable )
	{
		cMasterManager.GetInstance().m_UIManager.TryGetPage( cPage.ePage.COLLECTIONS_SCREEN ).SetButtonsInteractable( bInteractable );
		cMasterManager.GetInstance().m_CollectionSetManager.m_CollectionsAutoScroll.m_ScrollRect.enabled = bInteractable;
		cMasterManager.GetInstance().m_CollectionSetManager.LockCollectionSetContainerButtons( !bInteractable );
	}
}
