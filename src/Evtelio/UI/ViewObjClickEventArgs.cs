using System;

namespace Evtelio.UI
{
    /// <summary>
    /// Carries the data of the item that was tapped on a screen.
    /// </summary>
    public class ViewObjClickEventArgs : EventArgs
    {
        public global::Services.VO.BaseVO Data { get; private set; }

        public ViewObjClickEventArgs(global::Services.VO.BaseVO data)
        {
            Data = data;
        }
    }
}
