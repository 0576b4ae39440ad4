// Stand-in for the Soomla Store plug-in (Soomla.Store): the exceptions the store throws.
using System;

namespace Soomla.Store
{
    /// <summary>Thrown when a balance is too small: buying with a virtual item one does not have enough of,
    /// or equipping a good one does not own.</summary>
    public class NotEnoughGoodsException : Exception
    {
        public NotEnoughGoodsException(string itemId)
            : base("You tried to use more of '" + itemId + "' than you have.")
        {
        }
    }

    /// <summary>Thrown when an id is not in the catalogue handed to SoomlaStore.Initialize.</summary>
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string lookupBy, string lookupValue)
            : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupValue)
        {
        }
    }
}
