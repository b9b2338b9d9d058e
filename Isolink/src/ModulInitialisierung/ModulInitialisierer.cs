/*
 * Provides an empty static initialisation hook, hidden from the debugger, and a parameterless
 * constructor hidden from editor completion.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;

namespace ModulInitialisierung {
    internal class ModulInitialisierer {
        private static bool initialisiert;

        /// <summary>
        /// DebuggerHidden stops the debugger from stepping into this method or breaking inside it.
        /// </summary>
        [DebuggerHidden]
        internal static void Initialisieren() {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public ModulInitialisierer()
            : base() {
        }
    }
}
