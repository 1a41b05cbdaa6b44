using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA
{
    /// <summary>
    /// A place a dragged item can be dropped on; each kind decides what a drop does.
    /// </summary>
    public abstract class DropZone : MonoBehaviour, IDropHandler
    {
        public abstract void OnDrop(PointerEventData eventData);
    }
}
