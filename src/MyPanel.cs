using System;
using System.Windows.Forms;

namespace CalriTia
{
    class MyPanel : Panel
    {
        protected override void OnSizeChanged(EventArgs e)
        {
            // Reading Handle creates it, which BeginInvoke needs to post.
            IntPtr hndldummy = Handle; //force handle creation
            // Size change handling is deferred until queued messages finish, running after the
            // current layout pass.
            BeginInvoke(new MethodInvoker(delegate  { base.OnSizeChanged(e); })); //BeginInvoke OnSizeChanged on the panel...            
        }
    }
}
