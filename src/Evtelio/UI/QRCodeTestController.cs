/*
 * View controller whose view-object click handler is empty, so such clicks do nothing.
 */
using UnityEngine;

namespace Evtelio.UI
{
    public class QRCodeTestController : ViewController, IVRBackButtonInteraction
    {
        public override void OnViewObjClick(object sender, ViewObjClickEventArgs args)
        {
        }
    }
}
