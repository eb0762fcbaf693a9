using UnityEngine;

namespace BelraTia.UI.Scroll
{
    /// <summary>
    /// A row of a scroll list; each kind of row binds its own Data subclass.
    /// </summary>
    public class DataObject : MonoBehaviour
    {
    }

    /// <summary>
    /// The values shown by one DataObject row.
    /// </summary>
    public class Data
    {
    }
}
