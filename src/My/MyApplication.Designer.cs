namespace POSManageDataDeliveryTransfer.My {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    [GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal partial class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase {
        [DebuggerNonUserCode()]
        public MyApplication() {
        }
    }
}
