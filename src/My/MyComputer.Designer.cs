namespace POSManageDataDeliveryTransfer.My {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    
    
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    [GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    internal partial class MyComputer : global::Microsoft.VisualBasic.Devices.Computer {
        
        [DebuggerHiddenAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public MyComputer() : 
                base() {
        }
    }
}
