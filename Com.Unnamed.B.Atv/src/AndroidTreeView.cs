/*
 * Exposes a Java tree-view object to managed code through JNI, in both directions. For calls from
 * managed code, each public member builds a "name.signature" key and packs its arguments into a
 * stack-allocated JniArgumentValue buffer. It then asks the shared static _members table to invoke
 * the matching Java method or field on this instance and wraps any returned reference as a managed
 * object. For calls from Java, each Register attribute names a static Get…Handler that lazily
 * creates and caches a delegate to an n_ callback. That callback recovers the managed peer from
 * the raw handle and calls the virtual managed member, so overrides in managed subclasses answer
 * Java calls. The two events route handlers through weakly referenced listener implementors, which
 * are installed with the matching Java setter.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Unnamed.B.Atv.View
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']"
    [global::Android.Runtime.Register("com/unnamed/b/atv/view/AndroidTreeView", DoNotGenerateAcw = true)]
    public class AndroidTreeView : global::Java.Lang.Object
    {
        /// <summary>
        /// Single member table for the Java class named in the string, shared by every instance.
        /// Method and field IDs are resolved through it by their "name.signature" keys, so each key
        /// below must match the Java declaration exactly, character for character, or the lookup
        /// fails when that member is first used.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/unnamed/b/atv/view/AndroidTreeView", typeof(AndroidTreeView));

        /// <summary>
        /// Raw handle of the Java class reference owned by _members. Callers in this assembly may
        /// pass it to JNI calls but must not delete it, because every instance shares it.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Tells the Java.Lang.Object base which member table to use for this type. Returning the
        /// static _members means all instances share the same cached method and field IDs. It is
        /// hidden from the debugger and from editor completion.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Reports the Java class at which this wrapper's declarations apply. Together with
        /// ThresholdType it gives the runtime the declaring class and managed type to compare
        /// against an instance's actual type.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Managed type registered with _members, which is AndroidTreeView itself. A managed
        /// subclass inherits this value, so it differs from the subclass's runtime type.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java instance that already exists instead of creating one. transfer says whether
        /// the wrapper takes over the passed reference (the Transfer options) or only borrows it
        /// (DoNotTransfer). The runtime uses this path when a Java object of this class first
        /// reaches managed code, for example through GetObject.
        /// </summary>
        protected AndroidTreeView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Gets whether auto-toggle on tree node click is enabled
        /// </summary>
        public virtual unsafe bool IsAutoToggleEnabled
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='isAutoToggleEnabled' and count(parameter)=0]"
            [global::Android.Runtime.Register("isAutoToggleEnabled", "()Z", "GetIsAutoToggleEnabledHandler")]
            get
            {
                // Key for the Java method isAutoToggleEnabled with JNI signature "()Z": no
                // parameters and a boolean result.
                const string __id = "isAutoToggleEnabled.()Z";

                try
                {
                    // No parameters, so the argument pointer is null. The Java boolean comes back
                    // directly as a C# bool with no reference to release.
                    var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod(__id, this, null);
                    return __rm;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Read-only property over the Java getter getSaveState. It converts the java.lang.String
        /// result into a managed string on every read.
        /// </summary>
        public virtual unsafe string SaveState
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='getSaveState' and count(parameter)=0]"
            [global::Android.Runtime.Register("getSaveState", "()Ljava/lang/String;", "GetGetSaveStateHandler")]
            get
            {
                // "()Ljava/lang/String;" means no parameters and a java.lang.String result, which
                // arrives as an object reference.
                const string __id = "getSaveState.()Ljava/lang/String;";
                try
                {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
                    // GetString converts the Java characters into a .NET string. With
                    // TransferLocalRef it also deletes the local reference that the call returned,
                    // so repeated reads do not pile up local references.
                    return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Read-only property over the Java getSelected, returning the currently selected tree
        /// nodes as a typed list.
        /// </summary>
        public virtual unsafe global::System.Collections.Generic.IList<global::Com.Unnamed.B.Atv.Model.TreeNode> Selected
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='getSelected' and count(parameter)=0]"
            [global::Android.Runtime.Register("getSelected", "()Ljava/util/List;", "GetGetSelectedHandler")]
            get
            {
                const string __id = "getSelected.()Ljava/util/List;";

                try
                {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
                    // Wraps the returned java.util.List as IList<TreeNode>. TransferLocalRef hands
                    // the local reference to the wrapper, so no separate delete is needed here.
                    return global::Android.Runtime.JavaList<global::Com.Unnamed.B.Atv.Model.TreeNode>.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {

                }
            }
        }

        /// <summary>
        /// Maps the Java getter and setter pair isSelectionModeEnabled and setSelectionModeEnabled
        /// onto one managed property. Each accessor has its own Register attribute and connector,
        /// so Java calls to either method are routed to the matching managed accessor.
        /// </summary>
        public virtual unsafe bool SelectionModeEnabled
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='isSelectionModeEnabled' and count(parameter)=0]"
            [global::Android.Runtime.Register("isSelectionModeEnabled", "()Z", "GetIsSelectionModeEnabledHandler")]
            get
            {
                const string __id = "isSelectionModeEnabled.()Z";

                try
                {
                    var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod(__id, this, null);
                    return __rm;
                }
                finally
                {
                }
            }
            // The setter is registered separately from the getter. A managed subclass that
            // overrides only one accessor still answers Java calls to that method.
            [global::Android.Runtime.Register("setSelectionModeEnabled", "(Z)V", "GetSetSelectionModeEnabled_ZHandler")]
            set
            {
                // "(Z)V" is one boolean argument and no result.
                const string __id = "setSelectionModeEnabled.(Z)V";

                // One-slot argument buffer on the stack. No heap allocation occurs and nothing
                // needs freeing afterwards.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
        }

        /// <summary>
        /// Wraps the parameterless Java getView(). The overload GetView(int) further down has the
        /// same Java name, and the two are told apart only by their signatures,
        /// "()Landroid/view/View;" here and "(I)Landroid/view/View;" there.
        /// </summary>
        public virtual unsafe global::Android.Views.View View
        {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='getView' and count(parameter)=0]"
            [global::Android.Runtime.Register("getView", "()Landroid/view/View;", "GetGetViewHandler")]
            get
            {
                const string __id = "getView.()Landroid/view/View;";

                try
                {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
                    // GetObject returns the managed wrapper already registered for this Java
                    // object if there is one, and otherwise creates a new one. TransferLocalRef
                    // lets the wrapper release the returned local reference.
                    return global::Java.Lang.Object.GetObject<global::Android.Views.View>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
                finally
                {
                }
            }
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/constructor[@name='AndroidTreeView' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe AndroidTreeView(global::Android.Content.Context? p0) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base call passes IntPtr.Zero, so a nonzero handle here means this peer is
            // already bound to an existing Java instance. Returning early avoids constructing a
            // second Java object and keeps the binding that was made before this body ran.
            if (((global::Java.Lang.Object)this).Handle != IntPtr.Zero)
                return;

            // A constructor key is only the JNI signature: one Context argument and a void result.
            const string __id = "(Landroid/content/Context;)V";

            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // A null Context travels to Java as a null reference. Otherwise the raw handle of
                // the Context's Java object is placed in the buffer.
                __args[0] = new JniArgumentValue((p0 is null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                // Creation is split into two steps. The runtime type is passed so that, for a
                // managed subclass, the object is created for that subclass's Java type rather
                // than for AndroidTreeView. Depending on the type, the Java constructor runs in
                // either the first or the second step.
                var __r = _members.InstanceMethods.StartCreateInstance(__id, ((object)this).GetType(), __args);
                // Binds the new Java object to this wrapper before FinishCreateInstance runs. Any
                // call that Java makes into managed code during construction can then already find
                // this peer. TransferLocalRef lets the wrapper take over the local reference.
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                // Only p0's raw handle went into the argument buffer. This keeps p0's managed
                // wrapper reachable until both creation steps have returned, so its Java reference
                // cannot be released in the middle of the call.
                global::System.GC.KeepAlive(p0);
            }
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/constructor[@name='AndroidTreeView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.unnamed.b.atv.model.TreeNode']]"
        [global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Lcom/unnamed/b/atv/model/TreeNode;)V", "")]
        public unsafe AndroidTreeView(global::Android.Content.Context? p0, global::Com.Unnamed.B.Atv.Model.TreeNode? p1) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Same two-step creation as the single-argument constructor, with a root TreeNode
            // passed alongside the Context. A nonzero handle again means a Java instance is
            // already bound.
            if (((global::Java.Lang.Object)this).Handle != IntPtr.Zero)
                return;

            // The signature is (Context, TreeNode) with a void result; argument order in the
            // buffer must follow it.
            const string __id = "(Landroid/content/Context;Lcom/unnamed/b/atv/model/TreeNode;)V";

            try
            {
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((p0 is null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                // Either argument may be null, and each null travels independently as a Java null.
                __args[1] = new JniArgumentValue((p1 is null) ? IntPtr.Zero : ((global::Java.Lang.Object)p1).Handle);
                var __r = _members.InstanceMethods.StartCreateInstance(__id, ((object)this).GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                // Both wrappers must stay reachable until the JNI calls finish, since only their
                // handles were copied into the buffer.
                global::System.GC.KeepAlive(p0);
                global::System.GC.KeepAlive(p1);
            }
        }

        /// <summary>
        /// Cached delegate for Java calls to isAutoToggleEnabled. Keeping it in a static field
        /// keeps the delegate reachable for as long as Java may call through its native entry
        /// point.
        /// </summary>
        static Delegate? cb_isAutoToggleEnabled;

        /// <summary>
        /// Connector named in the IsAutoToggleEnabled Register attribute, which the runtime asks
        /// for when registering native methods for a managed subclass. The delegate type name
        /// follows the callback's shape: PP for the JNIEnv and instance pointers, then _Z for the
        /// boolean result.
        /// </summary>
        static Delegate GetIsAutoToggleEnabledHandler()
        {
            // The delegate is created only on first request; later requests get the same instance
            // back.
            if (cb_isAutoToggleEnabled is null)
                cb_isAutoToggleEnabled = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_Z)n_IsAutoToggleEnabled);
            return cb_isAutoToggleEnabled;
        }

        /// <summary>
        /// Entry point from Java. It looks up the managed peer for native__this with DoNotTransfer,
        /// so the caller keeps ownership of the handle. It then reads the virtual property, so a
        /// subclass override supplies the answer Java sees.
        /// </summary>
        static bool n_IsAutoToggleEnabled(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsAutoToggleEnabled;
        }

        static Delegate? cb_getSaveState;

        static Delegate GetGetSaveStateHandler()
        {
            // JNINativeWrapper.CreateDelegate wraps n_GetSaveState so the runtime's exception
            // handling sits between Java and the managed body.
            if (cb_getSaveState is null)
                cb_getSaveState = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetSaveState);
            return cb_getSaveState;
        }

        static IntPtr n_GetSaveState(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewString creates a fresh local reference holding the managed string. Returning it
            // passes that reference to Java as the method's result.
            return global::Android.Runtime.JNIEnv.NewString(__this.SaveState);
        }

        static Delegate? cb_getSelected;

        static Delegate GetGetSelectedHandler()
        {
            if (cb_getSelected is null)
                cb_getSelected = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetSelected);
            return cb_getSelected;
        }

        /// <summary>
        /// Java-to-managed path for getSelected. It returns whatever list the managed Selected
        /// property yields, including any override's list.
        /// </summary>
        static IntPtr n_GetSelected(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle turns the managed IList<TreeNode> into a Java list reference that
            // Java receives as the return value.
            return global::Android.Runtime.JavaList<global::Com.Unnamed.B.Atv.Model.TreeNode>.ToLocalJniHandle(__this.Selected);
        }

        static Delegate? cb_isSelectionModeEnabled;

        static Delegate GetIsSelectionModeEnabledHandler()
        {
            if (cb_isSelectionModeEnabled is null)
                cb_isSelectionModeEnabled = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_Z)n_IsSelectionModeEnabled);
            return cb_isSelectionModeEnabled;
        }

        /// <summary>
        /// Like n_IsAutoToggleEnabled, this returns a plain bool, so there is no reference to
        /// create or release on the way back.
        /// </summary>
        static bool n_IsSelectionModeEnabled(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.SelectionModeEnabled;
        }

        /// <summary>
        /// Separate cache for the setter connector. _PPZ_V marks one boolean argument after the two
        /// pointers and a void result.
        /// </summary>
        static Delegate? cb_setSelectionModeEnabled_Z;

        static Delegate GetSetSelectionModeEnabled_ZHandler()
        {
            if (cb_setSelectionModeEnabled_Z is null)
                cb_setSelectionModeEnabled_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V)n_SetSelectionModeEnabled_Z);
            return cb_setSelectionModeEnabled_Z;
        }

        /// <summary>
        /// Forwards Java's setSelectionModeEnabled to the managed property setter, so a subclass
        /// override of the setter sees the value Java passed.
        /// </summary>
        static void n_SetSelectionModeEnabled_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SelectionModeEnabled = p0;
        }

        static Delegate? cb_getView;

        static Delegate GetGetViewHandler()
        {
            if (cb_getView is null)
                cb_getView = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetView);
            return cb_getView;
        }

        /// <summary>
        /// Java-to-managed path for the parameterless getView, separate from n_GetView_I, which
        /// serves the int overload.
        /// </summary>
        static IntPtr n_GetView(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // JNIEnv.ToLocalJniHandle hands Java a new local reference to the View's Java object
            // as the return value.
            return JNIEnv.ToLocalJniHandle(__this.View);
        }

        /// <summary>
        /// _PPLL_V marks two object-reference arguments and no result, matching the (TreeNode,
        /// TreeNode) signature of addNode.
        /// </summary>
        static Delegate? cb_addNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_;

        static Delegate GetAddNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_Handler()
        {
            if (cb_addNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_ is null)
                cb_addNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_V)n_AddNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_);
            return cb_addNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_;
        }

        /// <summary>
        /// Both TreeNode handles are only borrowed (DoNotTransfer). The ! marks silence nullable
        /// analysis only and perform no null check before AddNode runs.
        /// </summary>
        static void n_AddNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
            var p1 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.AddNode(p0!, p1!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='addNode' and count(parameter)=2 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode'] and parameter[2][@type='com.unnamed.b.atv.model.TreeNode']]"
        [global::Android.Runtime.Register("addNode", "(Lcom/unnamed/b/atv/model/TreeNode;Lcom/unnamed/b/atv/model/TreeNode;)V", "GetAddNode_Lcom_unnamed_b_atv_model_TreeNode_Lcom_unnamed_b_atv_model_TreeNode_Handler")]
        public virtual unsafe void AddNode(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Com.Unnamed.B.Atv.Model.TreeNode? p1)
        {
            // "addNode" takes two TreeNode arguments and returns nothing. Both arguments have the
            // same type, so swapping them still compiles but changes the call.
            const string __id = "addNode.(Lcom/unnamed/b/atv/model/TreeNode;Lcom/unnamed/b/atv/model/TreeNode;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[2];
                // Buffer order follows the Java signature: p0 is the first TreeNode parameter and
                // p1 the second.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                __args[1] = new JniArgumentValue((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p1).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                // Both node wrappers are kept alive until the call returns, because the buffer
                // holds only their raw handles.
                GC.KeepAlive(p0);
                GC.KeepAlive(p1);
            }
        }

        static Delegate? cb_collapseAll;

        static Delegate GetCollapseAllHandler()
        {
            if (cb_collapseAll is null)
                cb_collapseAll = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V)n_CollapseAll);
            return cb_collapseAll;
        }

        /// <summary>
        /// Java-to-managed path for collapseAll. It resolves the peer and calls the virtual
        /// CollapseAll, so a subclass override runs.
        /// </summary>
        static void n_CollapseAll(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.CollapseAll();
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='collapseAll' and count(parameter)=0]"
        [global::Android.Runtime.Register("collapseAll", "()V", "GetCollapseAllHandler")]
        public virtual unsafe void CollapseAll()
        {
            // "()V" means no arguments and no result, so the argument buffer below is null.
            const string __id = "collapseAll.()V";
            try
            {
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, null);
            }
            finally
            {
            }
        }

        static Delegate? cb_collapseNode_Lcom_unnamed_b_atv_model_TreeNode_;

        static Delegate GetCollapseNode_Lcom_unnamed_b_atv_model_TreeNode_Handler()
        {
            if (cb_collapseNode_Lcom_unnamed_b_atv_model_TreeNode_ is null)
                cb_collapseNode_Lcom_unnamed_b_atv_model_TreeNode_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_CollapseNode_Lcom_unnamed_b_atv_model_TreeNode_);
            return cb_collapseNode_Lcom_unnamed_b_atv_model_TreeNode_;
        }

        /// <summary>
        /// Borrows the node handle from Java with DoNotTransfer and passes the wrapper to the
        /// virtual CollapseNode.
        /// </summary>
        static void n_CollapseNode_Lcom_unnamed_b_atv_model_TreeNode_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.CollapseNode(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='collapseNode' and count(parameter)=1 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode']]"
        [global::Android.Runtime.Register("collapseNode", "(Lcom/unnamed/b/atv/model/TreeNode;)V", "GetCollapseNode_Lcom_unnamed_b_atv_model_TreeNode_Handler")]
        public virtual unsafe void CollapseNode(global::Com.Unnamed.B.Atv.Model.TreeNode? p0)
        {
            const string __id = "collapseNode.(Lcom/unnamed/b/atv/model/TreeNode;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // The single node handle goes into slot 0. A null node reaches Java as a null
                // reference, and this side performs no check.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                // Keeps p0 reachable through the JNI call so its Java reference stays valid while
                // Java reads it.
                GC.KeepAlive(p0);
            }
        }

        static Delegate? cb_deselectAll;

        static Delegate GetDeselectAllHandler()
        {
            if (cb_deselectAll is null)
                cb_deselectAll = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V)n_DeselectAll);
            return cb_deselectAll;
        }

        /// <summary>
        /// Java-to-managed path for deselectAll, which takes no arguments.
        /// </summary>
        static void n_DeselectAll(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.DeselectAll();
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='deselectAll' and count(parameter)=0]"
        [global::Android.Runtime.Register("deselectAll", "()V", "GetDeselectAllHandler")]
        public virtual unsafe void DeselectAll()
        {
            const string __id = "deselectAll.()V";
            try
            {
                // Same no-argument, no-result pattern as CollapseAll, with a null argument
                // pointer.
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, null);
            }
            finally
            {
            }
        }

        static Delegate? cb_expandAll;

        static Delegate GetExpandAllHandler()
        {
            if (cb_expandAll is null)
                cb_expandAll = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V)n_ExpandAll);
            return cb_expandAll;
        }

        /// <summary>
        /// Java-to-managed path for expandAll, routed through the virtual ExpandAll.
        /// </summary>
        static void n_ExpandAll(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ExpandAll();
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='expandAll' and count(parameter)=0]"
        [global::Android.Runtime.Register("expandAll", "()V", "GetExpandAllHandler")]
        public virtual unsafe void ExpandAll()
        {
            const string __id = "expandAll.()V";
            try
            {
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, null);
            }
            finally
            {
            }
        }

        /// <summary>
        /// _PPI_V marks one int argument and no result, matching "(I)V".
        /// </summary>
        static Delegate? cb_expandLevel_I;

        static Delegate GetExpandLevel_IHandler()
        {
            if (cb_expandLevel_I is null)
                cb_expandLevel_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V)n_ExpandLevel_I);
            return cb_expandLevel_I;
        }

        /// <summary>
        /// The int arrives by value from Java and is passed unchanged to ExpandLevel.
        /// </summary>
        static void n_ExpandLevel_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ExpandLevel(p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='expandLevel' and count(parameter)=1 and parameter[1][@type='int']]"
        [global::Android.Runtime.Register("expandLevel", "(I)V", "GetExpandLevel_IHandler")]
        public virtual unsafe void ExpandLevel(int p0)
        {
            // expandLevel takes a Java int.
            const string __id = "expandLevel.(I)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // No range check happens on this side. For example, ExpandLevel(0) or
                // ExpandLevel(-1) is handed to Java exactly as given, and the Java method decides
                // what it means.
                __args[0] = new JniArgumentValue(p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
            }
        }

        static Delegate? cb_expandNode_Lcom_unnamed_b_atv_model_TreeNode_;

        static Delegate GetExpandNode_Lcom_unnamed_b_atv_model_TreeNode_Handler()
        {
            if (cb_expandNode_Lcom_unnamed_b_atv_model_TreeNode_ is null)
                cb_expandNode_Lcom_unnamed_b_atv_model_TreeNode_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_ExpandNode_Lcom_unnamed_b_atv_model_TreeNode_);
            return cb_expandNode_Lcom_unnamed_b_atv_model_TreeNode_;
        }

        /// <summary>
        /// Borrows the node handle and forwards it to the virtual ExpandNode.
        /// </summary>
        static void n_ExpandNode_Lcom_unnamed_b_atv_model_TreeNode_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ExpandNode(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='expandNode' and count(parameter)=1 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode']]"
        [global::Android.Runtime.Register("expandNode", "(Lcom/unnamed/b/atv/model/TreeNode;)V", "GetExpandNode_Lcom_unnamed_b_atv_model_TreeNode_Handler")]
        public virtual unsafe void ExpandNode(global::Com.Unnamed.B.Atv.Model.TreeNode? p0)
        {
            const string __id = "expandNode.(Lcom/unnamed/b/atv/model/TreeNode;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // A null node is passed to Java as a null reference, and no managed check rejects
                // it first.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Cache for the getSelectedValues connector. _PPL_L marks one object argument and an
        /// object result.
        /// </summary>
        static Delegate? cb_getSelectedValues_Ljava_lang_Class_;

        static Delegate GetGetSelectedValues_Ljava_lang_Class_Handler()
        {
            if (cb_getSelectedValues_Ljava_lang_Class_ is null)
                cb_getSelectedValues_Ljava_lang_Class_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_L)n_GetSelectedValues_Ljava_lang_Class_);
            return cb_getSelectedValues_Ljava_lang_Class_;
        }

        /// <summary>
        /// The Class argument is borrowed with DoNotTransfer. The managed result is converted with
        /// the non-generic JavaList, because the element type is known only to Java.
        /// </summary>
        static IntPtr n_GetSelectedValues_Ljava_lang_Class_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Class>(native_p0, JniHandleOwnership.DoNotTransfer);
            return global::Android.Runtime.JavaList.ToLocalJniHandle(__this.GetSelectedValues(p0!));
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='getSelectedValues' and count(parameter)=1 and parameter[1][@type='java.lang.Class&lt;E&gt;']]"
        [global::Android.Runtime.Register("getSelectedValues", "(Ljava/lang/Class;)Ljava/util/List;", "GetGetSelectedValues_Ljava_lang_Class_Handler")]
        [global::Java.Interop.JavaTypeParameters(new string[] { "E" })]
        public virtual unsafe global::System.Collections.IList? GetSelectedValues(global::Java.Lang.Class? p0)
        {
            const string __id = "getSelectedValues.(Ljava/lang/Class;)Ljava/util/List;";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // The Class object itself is passed, not an instance of it. A null Class becomes a
                // Java null.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args);
                // Wraps the returned java.util.List as a non-generic IList. Callers must cast each
                // element themselves, since no element type is checked here.
                return global::Android.Runtime.JavaList.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        static Delegate? cb_getView_I;

        static Delegate GetGetView_IHandler()
        {
            if (cb_getView_I is null)
                cb_getView_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_L)n_GetView_I);
            return cb_getView_I;
        }

        /// <summary>
        /// Java-to-managed path for getView(int). The int index arrives by value and the resulting
        /// View is returned as a new local reference.
        /// </summary>
        static IntPtr n_GetView_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.GetView(p0));
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='getView' and count(parameter)=1 and parameter[1][@type='int']]"
        [global::Android.Runtime.Register("getView", "(I)Landroid/view/View;", "GetGetView_IHandler")]
        public virtual unsafe global::Android.Views.View? GetView(int p0)
        {
            // Shares the Java name getView with the View property. "(I)Landroid/view/View;"
            // selects the int overload.
            const string __id = "getView.(I)Landroid/view/View;";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args);
                // The return type is nullable here, unlike the View property. Callers should be
                // ready for a null View from this overload.
                return global::Java.Lang.Object.GetObject<global::Android.Views.View>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
            }
        }

        static Delegate? cb_is2dScrollEnabled;

        static Delegate GetIs2dScrollEnabledHandler()
        {
            if (cb_is2dScrollEnabled is null)
                cb_is2dScrollEnabled = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_Z)n_Is2dScrollEnabled);
            return cb_is2dScrollEnabled;
        }

        /// <summary>
        /// Java-to-managed path for is2dScrollEnabled, which is exposed as a method rather than a
        /// property.
        /// </summary>
        static bool n_Is2dScrollEnabled(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.Is2dScrollEnabled();
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='is2dScrollEnabled' and count(parameter)=0]"
        [global::Android.Runtime.Register("is2dScrollEnabled", "()Z", "GetIs2dScrollEnabledHandler")]
        public virtual unsafe bool Is2dScrollEnabled()
        {
            // Paired with SetUse2dScroll further down. This reads the boolean setting back from
            // Java.
            const string __id = "is2dScrollEnabled.()Z";
            try
            {
                var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod(__id, this, null);
                return __rm;
            }
            finally
            {
            }
        }

        static Delegate? cb_removeNode_Lcom_unnamed_b_atv_model_TreeNode_;

        static Delegate GetRemoveNode_Lcom_unnamed_b_atv_model_TreeNode_Handler()
        {
            if (cb_removeNode_Lcom_unnamed_b_atv_model_TreeNode_ is null)
                cb_removeNode_Lcom_unnamed_b_atv_model_TreeNode_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_RemoveNode_Lcom_unnamed_b_atv_model_TreeNode_);
            return cb_removeNode_Lcom_unnamed_b_atv_model_TreeNode_;
        }

        /// <summary>
        /// Borrows the node handle and forwards it to the virtual RemoveNode.
        /// </summary>
        static void n_RemoveNode_Lcom_unnamed_b_atv_model_TreeNode_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RemoveNode(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='removeNode' and count(parameter)=1 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode']]"
        [global::Android.Runtime.Register("removeNode", "(Lcom/unnamed/b/atv/model/TreeNode;)V", "GetRemoveNode_Lcom_unnamed_b_atv_model_TreeNode_Handler")]
        public virtual unsafe void RemoveNode(global::Com.Unnamed.B.Atv.Model.TreeNode? p0)
        {
            const string __id = "removeNode.(Lcom/unnamed/b/atv/model/TreeNode;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // The node handle is passed as is. Whether the node must belong to this tree is
                // decided by the Java method.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        static Delegate? cb_restoreState_Ljava_lang_String_;

        static Delegate GetRestoreState_Ljava_lang_String_Handler()
        {
            if (cb_restoreState_Ljava_lang_String_ is null)
                cb_restoreState_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_RestoreState_Ljava_lang_String_);
            return cb_restoreState_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for restoreState. The incoming string is converted before the
        /// managed method is called.
        /// </summary>
        static void n_RestoreState_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // DoNotTransfer converts the Java string without deleting the caller's reference,
            // since Java still owns it.
            var p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RestoreState(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='restoreState' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [global::Android.Runtime.Register("restoreState", "(Ljava/lang/String;)V", "GetRestoreState_Ljava_lang_String_Handler")]
        public virtual unsafe void RestoreState(string? p0)
        {
            const string __id = "restoreState.(Ljava/lang/String;)V";
            // NewString creates a local reference before the try block, so the finally can always
            // delete it, even if the JNI call throws.
            var native_p0 = JNIEnv.NewString(p0);
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                // Deleting the local reference right after the call keeps repeated calls from
                // filling the JNI local-reference table.
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        static Delegate? cb_selectAll_Z;

        static Delegate GetSelectAll_ZHandler()
        {
            if (cb_selectAll_Z is null)
                cb_selectAll_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V)n_SelectAll_Z);
            return cb_selectAll_Z;
        }

        /// <summary>
        /// Forwards the boolean from Java's selectAll to the virtual SelectAll.
        /// </summary>
        static void n_SelectAll_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SelectAll(p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='selectAll' and count(parameter)=1 and parameter[1][@type='boolean']]"
        [global::Android.Runtime.Register("selectAll", "(Z)V", "GetSelectAll_ZHandler")]
        public virtual unsafe void SelectAll(bool p0)
        {
            const string __id = "selectAll.(Z)V";
            try
            {
                // The flag is passed as a JNI boolean per "(Z)V"; the Java method interprets it.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
            }
        }

        static Delegate? cb_selectNode_Lcom_unnamed_b_atv_model_TreeNode_Z;

        static Delegate GetSelectNode_Lcom_unnamed_b_atv_model_TreeNode_ZHandler()
        {
            if (cb_selectNode_Lcom_unnamed_b_atv_model_TreeNode_Z is null)
                cb_selectNode_Lcom_unnamed_b_atv_model_TreeNode_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLZ_V)n_SelectNode_Lcom_unnamed_b_atv_model_TreeNode_Z);
            return cb_selectNode_Lcom_unnamed_b_atv_model_TreeNode_Z;
        }

        /// <summary>
        /// Mixed arguments: the node handle is borrowed and wrapped, while the boolean arrives by
        /// value, matching _PPLZ_V.
        /// </summary>
        static void n_SelectNode_Lcom_unnamed_b_atv_model_TreeNode_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SelectNode(p0!, p1);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='selectNode' and count(parameter)=2 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode'] and parameter[2][@type='boolean']]"
        [global::Android.Runtime.Register("selectNode", "(Lcom/unnamed/b/atv/model/TreeNode;Z)V", "GetSelectNode_Lcom_unnamed_b_atv_model_TreeNode_ZHandler")]
        public virtual unsafe void SelectNode(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, bool p1)
        {
            // "(Lcom/unnamed/b/atv/model/TreeNode;Z)V" is one TreeNode, then one boolean, with no
            // result.
            const string __id = "selectNode.(Lcom/unnamed/b/atv/model/TreeNode;Z)V";
            try
            {
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                __args[1] = new JniArgumentValue(p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                // Only p0 needs KeepAlive, because p1 is a value copied into the buffer and holds
                // no Java reference.
                GC.KeepAlive(p0);
            }
        }

        static Delegate? cb_setDefaultAnimation_Z;

        static Delegate GetSetDefaultAnimation_ZHandler()
        {
            if (cb_setDefaultAnimation_Z is null)
                cb_setDefaultAnimation_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V)n_SetDefaultAnimation_Z);
            return cb_setDefaultAnimation_Z;
        }

        /// <summary>
        /// Forwards the boolean from Java's setDefaultAnimation to the virtual managed method.
        /// </summary>
        static void n_SetDefaultAnimation_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetDefaultAnimation(p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setDefaultAnimation' and count(parameter)=1 and parameter[1][@type='boolean']]"
        [global::Android.Runtime.Register("setDefaultAnimation", "(Z)V", "GetSetDefaultAnimation_ZHandler")]
        public virtual unsafe void SetDefaultAnimation(bool p0)
        {
            const string __id = "setDefaultAnimation.(Z)V";
            try
            {
                // The boolean is passed through unchanged.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
            }
        }

        /// <summary>
        /// First of two setDefaultContainerStyle overloads. Each overload has its own cached
        /// delegate and connector, keyed by its own signature.
        /// </summary>
        static Delegate? cb_setDefaultContainerStyle_I;

        static Delegate GetSetDefaultContainerStyle_IHandler()
        {
            if (cb_setDefaultContainerStyle_I is null)
                cb_setDefaultContainerStyle_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V)n_SetDefaultContainerStyle_I);
            return cb_setDefaultContainerStyle_I;
        }

        static void n_SetDefaultContainerStyle_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetDefaultContainerStyle(p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setDefaultContainerStyle' and count(parameter)=1 and parameter[1][@type='int']]"
        [global::Android.Runtime.Register("setDefaultContainerStyle", "(I)V", "GetSetDefaultContainerStyle_IHandler")]
        public virtual unsafe void SetDefaultContainerStyle(int p0)
        {
            const string __id = "setDefaultContainerStyle.(I)V";
            try
            {
                // The int goes to Java untouched, with no check on this side of its value.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Cache for the two-argument overload. _PPIZ_V marks an int followed by a boolean, with no
        /// result.
        /// </summary>
        static Delegate? cb_setDefaultContainerStyle_IZ;

        static Delegate GetSetDefaultContainerStyle_IZHandler()
        {
            if (cb_setDefaultContainerStyle_IZ is null)
                cb_setDefaultContainerStyle_IZ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPIZ_V)n_SetDefaultContainerStyle_IZ);
            return cb_setDefaultContainerStyle_IZ;
        }

        static void n_SetDefaultContainerStyle_IZ(IntPtr jnienv, IntPtr native__this, int p0, bool p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetDefaultContainerStyle(p0, p1);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setDefaultContainerStyle' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
        [global::Android.Runtime.Register("setDefaultContainerStyle", "(IZ)V", "GetSetDefaultContainerStyle_IZHandler")]
        public virtual unsafe void SetDefaultContainerStyle(int p0, bool p1)
        {
            // "(IZ)V" selects the overload taking an int and a boolean, distinct from "(I)V"
            // above.
            const string __id = "setDefaultContainerStyle.(IZ)V";
            try
            {
                // Slot order follows the signature: the int in slot 0, the boolean in slot 1.
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Weak reference to the click-listener implementor that DefaultNodeClick installed.
        /// Because the reference is weak, this wrapper alone does not keep the implementor alive.
        /// </summary>
        WeakReference? weak_implementor_SetDefaultNodeClickListener;

        /// <summary>
        /// Event raised through the default node click listener
        /// </summary>
        public event EventHandler<global::Com.Unnamed.B.Atv.Model.TreeNode.TreeNodeClickEventArgs> DefaultNodeClick
        {
            add
            {
                // EventHelper reuses the implementor if the weak reference still resolves;
                // otherwise it creates one with __CreateITreeNodeClickListenerImplementor and
                // installs it through SetDefaultNodeClickListener. It then attaches value to the
                // implementor's Handler. The same Java setter is used, so subscribing replaces any
                // listener set directly, and a later direct call detaches the implementor from
                // Java.
                global::Java.Interop.EventHelper.AddEventHandler<global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListener, global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListenerImplementor>(
                        ref weak_implementor_SetDefaultNodeClickListener,
                        __CreateITreeNodeClickListenerImplementor,
                        SetDefaultNodeClickListener,
                        __h => __h.Handler += value);
            }
            remove
            {
                // Detaches value from the implementor. When __IsEmpty reports no handlers left,
                // the Java listener is cleared by calling the setter with null.
                global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListener, global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListenerImplementor>(
                        ref weak_implementor_SetDefaultNodeClickListener,
                        global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListenerImplementor.__IsEmpty,
                        __v => SetDefaultNodeClickListener(null),
                        __h => __h.Handler -= value);
            }
        }

        /// <summary>
        /// Factory used only when no live implementor exists. Each new implementor is constructed
        /// with this view.
        /// </summary>
        global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListenerImplementor __CreateITreeNodeClickListenerImplementor()
        {
            return new global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListenerImplementor(this);
        }

        static Delegate? cb_setDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_;

        static Delegate GetSetDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_Handler()
        {
            if (cb_setDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_ is null)
                cb_setDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_);
            return cb_setDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_;
        }

        /// <summary>
        /// Wraps the Java listener handle as ITreeNodeClickListener without taking ownership, then
        /// forwards it to the virtual setter.
        /// </summary>
        static void n_SetDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListener>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetDefaultNodeClickListener(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setDefaultNodeClickListener' and count(parameter)=1 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode.TreeNodeClickListener']]"
        [global::Android.Runtime.Register("setDefaultNodeClickListener", "(Lcom/unnamed/b/atv/model/TreeNode$TreeNodeClickListener;)V", "GetSetDefaultNodeClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeClickListener_Handler")]
        public virtual unsafe void SetDefaultNodeClickListener(global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeClickListener? p0)
        {
            const string __id = "setDefaultNodeClickListener.(Lcom/unnamed/b/atv/model/TreeNode$TreeNodeClickListener;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // Casting the interface to Java.Lang.Object requires any non-null listener to
                // derive from Java.Lang.Object; any other implementation throws
                // InvalidCastException here.
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Same weak-implementor pattern as the click event, tracked separately so click and
        /// long-click listeners are installed independently.
        /// </summary>
        WeakReference? weak_implementor_SetDefaultNodeLongClickListener;

        /// <summary>
        /// Event raised through the default node long-click listener
        /// </summary>
        public event EventHandler<global::Com.Unnamed.B.Atv.Model.TreeNode.TreeNodeLongClickEventArgs> DefaultNodeLongClick
        {
            add
            {
                // Subscribing installs the long-click implementor through
                // SetDefaultNodeLongClickListener when none is alive, replacing any listener set
                // directly.
                global::Java.Interop.EventHelper.AddEventHandler<global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListener, global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListenerImplementor>(
                        ref weak_implementor_SetDefaultNodeLongClickListener,
                        __CreateITreeNodeLongClickListenerImplementor,
                        SetDefaultNodeLongClickListener,
                        __h => __h.Handler += value);
            }
            remove
            {
                // When the last handler is removed, the Java long-click listener is reset to null.
                global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListener, global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListenerImplementor>(
                        ref weak_implementor_SetDefaultNodeLongClickListener,
                        global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListenerImplementor.__IsEmpty,
                        __v => SetDefaultNodeLongClickListener(null),
                        __h => __h.Handler -= value);
            }
        }

        global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListenerImplementor __CreateITreeNodeLongClickListenerImplementor()
        {
            return new global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListenerImplementor(this);
        }

        static Delegate? cb_setDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_;

        static Delegate GetSetDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_Handler()
        {
            if (cb_setDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_ is null)
                cb_setDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_);
            return cb_setDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_;
        }

        /// <summary>
        /// Borrows the listener handle and forwards it to the virtual long-click setter.
        /// </summary>
        static void n_SetDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListener>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetDefaultNodeLongClickListener(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setDefaultNodeLongClickListener' and count(parameter)=1 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode.TreeNodeLongClickListener']]"
        [global::Android.Runtime.Register("setDefaultNodeLongClickListener", "(Lcom/unnamed/b/atv/model/TreeNode$TreeNodeLongClickListener;)V", "GetSetDefaultNodeLongClickListener_Lcom_unnamed_b_atv_model_TreeNode_TreeNodeLongClickListener_Handler")]
        public virtual unsafe void SetDefaultNodeLongClickListener(global::Com.Unnamed.B.Atv.Model.TreeNode.ITreeNodeLongClickListener? p0)
        {
            const string __id = "setDefaultNodeLongClickListener.(Lcom/unnamed/b/atv/model/TreeNode$TreeNodeLongClickListener;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // Same cast rule as the click setter: a non-null listener must derive from
                // Java.Lang.Object.
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        static Delegate? cb_setDefaultViewHolder_Ljava_lang_Class_;

        static Delegate GetSetDefaultViewHolder_Ljava_lang_Class_Handler()
        {
            if (cb_setDefaultViewHolder_Ljava_lang_Class_ is null)
                cb_setDefaultViewHolder_Ljava_lang_Class_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetDefaultViewHolder_Ljava_lang_Class_);
            return cb_setDefaultViewHolder_Ljava_lang_Class_;
        }

        /// <summary>
        /// The Class argument is borrowed and forwarded; Java receives the class object itself.
        /// </summary>
        static void n_SetDefaultViewHolder_Ljava_lang_Class_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Class>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetDefaultViewHolder(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setDefaultViewHolder' and count(parameter)=1 and parameter[1][@type='java.lang.Class']]"
        [global::Android.Runtime.Register("setDefaultViewHolder", "(Ljava/lang/Class;)V", "GetSetDefaultViewHolder_Ljava_lang_Class_Handler")]
        public virtual unsafe void SetDefaultViewHolder(global::Java.Lang.Class? p0)
        {
            const string __id = "setDefaultViewHolder.(Ljava/lang/Class;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // Passes a java.lang.Class, not an instance. A null Class is sent as a Java null.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Direct access to the protected Java field mRoot. Reads and writes go through
        /// InstanceFields, so no Java method runs on access, unlike SetRoot.
        /// </summary>
        [global::Android.Runtime.Register("mRoot")]
        protected global::Com.Unnamed.B.Atv.Model.TreeNode? MRoot
        {
            get
            {
                // Field keys are "name.typeSignature"; here mRoot has type TreeNode.
                const string __id = "mRoot.Lcom/unnamed/b/atv/model/TreeNode;";

                var __rm = _members.InstanceFields.GetObjectValue(__id, this);
                // TransferLocalRef lets the wrapper release the local reference. The ! has no
                // runtime effect, and the property type stays nullable.
                return global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(__rm.Handle, JniHandleOwnership.TransferLocalRef)!;

            }
            set
            {
                const string __id = "mRoot.Lcom/unnamed/b/atv/model/TreeNode;";

                // Creates a local reference for value so SetValue has a raw handle to store in the
                // field.
                var __dest = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    _members.InstanceFields.SetValue(__id, this, new JniObjectReference(__dest));
                }
                finally
                {
                    // Once the field holds the object, the local reference is no longer needed, so
                    // it is deleted even if SetValue throws.
                    JNIEnv.DeleteLocalRef(__dest);
                }
            }
        }

        static Delegate? cb_setRoot_Lcom_unnamed_b_atv_model_TreeNode_;

        static Delegate GetSetRoot_Lcom_unnamed_b_atv_model_TreeNode_Handler()
        {
            if (cb_setRoot_Lcom_unnamed_b_atv_model_TreeNode_ is null)
                cb_setRoot_Lcom_unnamed_b_atv_model_TreeNode_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetRoot_Lcom_unnamed_b_atv_model_TreeNode_);
            return cb_setRoot_Lcom_unnamed_b_atv_model_TreeNode_;
        }

        /// <summary>
        /// Borrows the node handle and forwards it to the virtual SetRoot.
        /// </summary>
        static void n_SetRoot_Lcom_unnamed_b_atv_model_TreeNode_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetRoot(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setRoot' and count(parameter)=1 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode']]"
        [global::Android.Runtime.Register("setRoot", "(Lcom/unnamed/b/atv/model/TreeNode;)V", "GetSetRoot_Lcom_unnamed_b_atv_model_TreeNode_Handler")]
        public virtual unsafe void SetRoot(global::Com.Unnamed.B.Atv.Model.TreeNode? p0)
        {
            // Calls the Java setRoot method, whereas assigning MRoot writes the field without
            // invoking any Java method.
            const string __id = "setRoot.(Lcom/unnamed/b/atv/model/TreeNode;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        static Delegate? cb_setUse2dScroll_Z;

        static Delegate GetSetUse2dScroll_ZHandler()
        {
            if (cb_setUse2dScroll_Z is null)
                cb_setUse2dScroll_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V)n_SetUse2dScroll_Z);
            return cb_setUse2dScroll_Z;
        }

        /// <summary>
        /// Forwards Java's setUse2dScroll to the virtual managed method.
        /// </summary>
        static void n_SetUse2dScroll_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetUse2dScroll(p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setUse2dScroll' and count(parameter)=1 and parameter[1][@type='boolean']]"
        [global::Android.Runtime.Register("setUse2dScroll", "(Z)V", "GetSetUse2dScroll_ZHandler")]
        public virtual unsafe void SetUse2dScroll(bool p0)
        {
            const string __id = "setUse2dScroll.(Z)V";
            try
            {
                // The boolean read back by Is2dScrollEnabled is set here on the Java side.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
            }
        }

        static Delegate? cb_setUseAutoToggle_Z;

        static Delegate GetSetUseAutoToggle_ZHandler()
        {
            if (cb_setUseAutoToggle_Z is null)
                cb_setUseAutoToggle_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V)n_SetUseAutoToggle_Z);
            return cb_setUseAutoToggle_Z;
        }

        /// <summary>
        /// Forwards Java's setUseAutoToggle to the virtual managed method.
        /// </summary>
        static void n_SetUseAutoToggle_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetUseAutoToggle(p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='setUseAutoToggle' and count(parameter)=1 and parameter[1][@type='boolean']]"
        [global::Android.Runtime.Register("setUseAutoToggle", "(Z)V", "GetSetUseAutoToggle_ZHandler")]
        public virtual unsafe void SetUseAutoToggle(bool p0)
        {
            const string __id = "setUseAutoToggle.(Z)V";
            try
            {
                // Setter counterpart of the IsAutoToggleEnabled property, exposed as a separate
                // method rather than as a property setter.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
            }
        }

        static Delegate? cb_toggleNode_Lcom_unnamed_b_atv_model_TreeNode_;

        static Delegate GetToggleNode_Lcom_unnamed_b_atv_model_TreeNode_Handler()
        {
            if (cb_toggleNode_Lcom_unnamed_b_atv_model_TreeNode_ is null)
                cb_toggleNode_Lcom_unnamed_b_atv_model_TreeNode_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_ToggleNode_Lcom_unnamed_b_atv_model_TreeNode_);
            return cb_toggleNode_Lcom_unnamed_b_atv_model_TreeNode_;
        }

        /// <summary>
        /// Borrows the node handle and forwards it to the virtual ToggleNode.
        /// </summary>
        static void n_ToggleNode_Lcom_unnamed_b_atv_model_TreeNode_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ToggleNode(p0!);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.unnamed.b.atv.view']/class[@name='AndroidTreeView']/method[@name='toggleNode' and count(parameter)=1 and parameter[1][@type='com.unnamed.b.atv.model.TreeNode']]"
        [global::Android.Runtime.Register("toggleNode", "(Lcom/unnamed/b/atv/model/TreeNode;)V", "GetToggleNode_Lcom_unnamed_b_atv_model_TreeNode_Handler")]
        public virtual unsafe void ToggleNode(global::Com.Unnamed.B.Atv.Model.TreeNode? p0)
        {
            const string __id = "toggleNode.(Lcom/unnamed/b/atv/model/TreeNode;)V";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // A null node reaches Java as a null reference.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(__id, this, __args);
            }
            finally
            {
                // Keeps the node wrapper alive until toggleNode returns, matching the other
                // node-taking methods.
                GC.KeepAlive(p0);
            }
        }
    }
}
