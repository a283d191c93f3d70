/*
 * Holds a view's data object and calls the subclass's OnDataChanged on every set, including the
 * same value or null. TryGetDataAs returns null when the data is not of the requested type.
 */
using UnityEngine;

namespace Evtelio.UI
{
    public abstract class BaseViewObject : MonoBehaviour
    {
        [System.NonSerialized]
        private global::Services.VO.BaseVO data;

        public global::Services.VO.BaseVO Data
        {
            get { return data; }
            set
            {
                data = value;
                OnDataChanged();
            }
        }

        protected abstract void OnDataChanged();

        protected T TryGetDataAs<T>()
            where T : global::Services.VO.BaseVO
        {
            return Data as T;
        }

    }
}
