/*
 * An item that box selection can mark, with selected and preSelected flags and a read-only
 * transform.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected
        {
            get;
            set;
        }
        bool preSelected
        {
            get;
            set;
        }
        Transform transform
        {
            get;
        }

    }
}
