/*
 * Exposes a Java tree-node model, its view-holder base class and its click and long-click
 * listeners to managed code through JNI. Calls from C# go out through each type's _members table,
 * which resolves the Java method or field from its name-and-signature string and turns the
 * returned local reference into a managed peer. Calls from Java come in the other way: Register
 * attributes name static Get…Handler methods that build cached delegates, and their n_ methods
 * find the managed peer and call its override. Each listener interface has an Invoker, which wraps
 * a listener implemented in Java, and an Implementor, which turns Java callbacks into .NET event
 * handler calls.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Unnamed.B.Atv.Model
{
    // Binding of com.unnamed.b.atv.model.TreeNode, with the members the app and AndroidTreeView use.
    [global::Android.Runtime.Register("com/unnamed/b/atv/model/TreeNode", DoNotGenerateAcw = true)]
    public class TreeNode : global::Java.Lang.Object
    {
        /// <summary>
        /// Shared JNI metadata for the Java class: it resolves method and field IDs from the
        /// encoded strings used below and caches them. It is built once, when the type is
        /// initialised.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/unnamed/b/atv/model/TreeNode", typeof(TreeNode));

        internal static IntPtr class_ref
        {
            // Handle of the Java class, taken from the peer type that _members resolved.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Hands the runtime this type's member table, which the InvokeVirtual… calls below use to
        /// decide how to dispatch for instances of managed subclasses.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType report the Java class and the managed type that this
        /// binding covers to the Android runtime.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object; with TransferLocalRef this peer takes over the reference,
        /// and with DoNotTransfer the caller keeps it.
        /// </summary>
        protected TreeNode(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [global::Android.Runtime.Register(".ctor", "(Ljava/lang/Object;)V", "")]
        public unsafe TreeNode(global::Java.Lang.Object? p0) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle here means the peer is already bound to a Java object, as when
            // construction starts from the Java side, so no second Java object is created.
            if (((global::Java.Lang.Object)this).Handle != IntPtr.Zero)
                return;

            const string __id = "(Ljava/lang/Object;)V";
            try
            {
                // The argument block lives on the stack. A null p0 is passed as a null Java
                // reference (IntPtr.Zero).
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                // StartCreateInstance is given the runtime type of this, so an instance of a
                // managed subclass becomes an instance of that subclass's Java class, not plain
                // TreeNode. SetHandle must run between Start and Finish, so that the Java object
                // and this peer are linked before FinishCreateInstance completes construction.
                var __r = _members.InstanceMethods.StartCreateInstance(__id, ((object)this).GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
            }
            finally
            {
                // Only p0's raw handle is in the argument block, so this keeps p0 reachable until
                // the JNI calls return; otherwise the GC could collect it and release its Java
                // object during the call.
                global::System.GC.KeepAlive(p0);
            }
        }

        public unsafe IList<global::Com.Unnamed.B.Atv.Model.TreeNode> Children
        {
            [global::Android.Runtime.Register("getChildren", "()Ljava/util/List;", "")]
            get
            {
                // Each read makes a new JNI call. The returned JavaList wraps the Java list and
                // takes ownership of the local reference, so changes made through it act on the
                // Java list, not on a copy.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getChildren.()Ljava/util/List;", this, null);
                return global::Android.Runtime.JavaList<global::Com.Unnamed.B.Atv.Model.TreeNode>.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe global::Com.Unnamed.B.Atv.Model.TreeNode? Parent
        {
            [global::Android.Runtime.Register("getParent", "()Lcom/unnamed/b/atv/model/TreeNode;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getParent.()Lcom/unnamed/b/atv/model/TreeNode;", this, null);
                // A null Java result arrives as a zero handle, and GetObject returns null for it.
                // For any other handle GetObject returns the managed peer already registered for
                // that Java object, if there is one, and otherwise creates a wrapper.
                return global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe global::Java.Lang.Object? Value
        {
            [global::Android.Runtime.Register("getValue", "()Ljava/lang/Object;", "")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getValue.()Ljava/lang/Object;", this, null);
                // The node's payload comes back as a plain Java.Lang.Object, and callers convert
                // it to the type they stored. A Java null becomes null.
                return global::Java.Lang.Object.GetObject<global::Java.Lang.Object>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// IsRoot and IsLeaf are computed by the Java object at each read; nothing is cached here.
        /// </summary>
        public unsafe bool IsRoot
        {
            [global::Android.Runtime.Register("isRoot", "()Z", "")]
            get { return _members.InstanceMethods.InvokeVirtualBooleanMethod("isRoot.()Z", this, null); }
        }

        public unsafe bool IsLeaf
        {
            [global::Android.Runtime.Register("isLeaf", "()Z", "")]
            get { return _members.InstanceMethods.InvokeVirtualBooleanMethod("isLeaf.()Z", this, null); }
        }

        public unsafe bool Selected
        {
            [global::Android.Runtime.Register("isSelected", "()Z", "")]
            get { return _members.InstanceMethods.InvokeVirtualBooleanMethod("isSelected.()Z", this, null); }
            [global::Android.Runtime.Register("setSelected", "(Z)V", "")]
            set
            {
                // Packs the bool into a one-element argument block for setSelected(Z)V. Each read
                // and each write is a JNI call.
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setSelected.(Z)V", this, __args);
            }
        }

        [global::Android.Runtime.Register("addChild", "(Lcom/unnamed/b/atv/model/TreeNode;)Lcom/unnamed/b/atv/model/TreeNode;", "")]
        public unsafe global::Com.Unnamed.B.Atv.Model.TreeNode? AddChild(global::Com.Unnamed.B.Atv.Model.TreeNode? p0)
        {
            const string __id = "addChild.(Lcom/unnamed/b/atv/model/TreeNode;)Lcom/unnamed/b/atv/model/TreeNode;";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                // The result is whatever node Java returns, mapped back by GetObject to its
                // registered managed peer when one exists.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args);
                return global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Same reason as in the constructor: p0 must stay reachable until Java has
                // finished with its handle.
                GC.KeepAlive(p0);
            }
        }

        [global::Android.Runtime.Register("setViewHolder", "(Lcom/unnamed/b/atv/model/TreeNode$BaseNodeViewHolder;)Lcom/unnamed/b/atv/model/TreeNode;", "")]
        public unsafe global::Com.Unnamed.B.Atv.Model.TreeNode? SetViewHolder(global::Com.Unnamed.B.Atv.Model.TreeNode.BaseNodeViewHolder? p0)
        {
            const string __id = "setViewHolder.(Lcom/unnamed/b/atv/model/TreeNode$BaseNodeViewHolder;)Lcom/unnamed/b/atv/model/TreeNode;";
            try
            {
                var __args = stackalloc JniArgumentValue[1];
                // The Handle of a managed subclass instance belongs to the Java object its
                // constructor created. That is what Java stores, so its later createNodeView and
                // toggle calls reach the managed overrides.
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args);
                return global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        // Binding of com.unnamed.b.atv.model.TreeNode$BaseNodeViewHolder: the app's view holders derive from it, and the tree
        // view calls their overrides of createNodeView, toggle, toggleSelectionMode and getContainerStyle.
        [global::Android.Runtime.Register("com/unnamed/b/atv/model/TreeNode$BaseNodeViewHolder", DoNotGenerateAcw = true)]
        [global::Java.Interop.JavaTypeParameters(new string[] { "E" })]
        public abstract class BaseNodeViewHolder : global::Java.Lang.Object
        {
            // A separate member table for the nested Java class. Inside this type it hides the
            // outer TreeNode._members, so every call below resolves against the view-holder class.
            static readonly JniPeerMembers _members = new XAPeerMembers("com/unnamed/b/atv/model/TreeNode$BaseNodeViewHolder", typeof(BaseNodeViewHolder));

            public override global::Java.Interop.JniPeerMembers JniPeerMembers
            {
                get { return _members; }
            }

            protected override IntPtr ThresholdClass
            {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }

            protected override global::System.Type ThresholdType
            {
                get { return _members.ManagedPeerType; }
            }

            protected BaseNodeViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            [global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;)V", "")]
            public unsafe BaseNodeViewHolder(global::Android.Content.Context? p0) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // As in TreeNode's constructor, an already bound peer skips creating another Java
                // object.
                if (((global::Java.Lang.Object)this).Handle != IntPtr.Zero)
                    return;

                const string __id = "(Landroid/content/Context;)V";
                try
                {
                    var __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue((p0 is null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                    // Using the runtime type makes the Java object an instance of the app
                    // subclass's Java class. That class's overridden methods call back into the n_
                    // handlers below.
                    var __r = _members.InstanceMethods.StartCreateInstance(__id, ((object)this).GetType(), __args);
                    SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                    _members.InstanceMethods.FinishCreateInstance(__id, this, __args);
                }
                finally
                {
                    global::System.GC.KeepAlive(p0);
                }
            }

            [global::Android.Runtime.Register("context")]
            protected global::Android.Content.Context? Context
            {
                get
                {
                    // Reads the Java field directly by name and type signature, with no getter
                    // involved. Each read is a new JNI field access, and a null field gives null.
                    var __rm = _members.InstanceFields.GetObjectValue("context.Landroid/content/Context;", this);
                    return global::Java.Lang.Object.GetObject<global::Android.Content.Context>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            [global::Android.Runtime.Register("mNode")]
            protected global::Com.Unnamed.B.Atv.Model.TreeNode? MNode
            {
                get
                {
                    // Reads the mNode field the same way; the result is null while the Java field
                    // is null.
                    var __rm = _members.InstanceFields.GetObjectValue("mNode.Lcom/unnamed/b/atv/model/TreeNode;", this);
                    return global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            public unsafe global::Com.Unnamed.B.Atv.View.AndroidTreeView? TreeView
            {
                [global::Android.Runtime.Register("getTreeView", "()Lcom/unnamed/b/atv/view/AndroidTreeView;", "")]
                get
                {
                    // Calls the Java getter; a null result gives null.
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getTreeView.()Lcom/unnamed/b/atv/view/AndroidTreeView;", this, null);
                    return global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.View.AndroidTreeView>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            // Holds the delegate that Java's createNodeView calls reach. Keeping it in a static
            // field keeps it referenced for as long as Java may call it.
            static Delegate? cb_createNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_;

            // Named in CreateNodeView's Register attribute. The runtime calls it when it registers
            // the native method for a subclass's Java class; the delegate is built on the first
            // call and reused after that.
            static Delegate GetCreateNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_Handler()
            {
                // JNINativeWrapper.CreateDelegate wraps n_CreateNodeView with the runtime's
                // handling of exceptions thrown during calls that arrive from Java. The cast picks
                // the delegate type for (env, this, object, object) returning an object.
                if (cb_createNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_ is null)
                    cb_createNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_L)n_CreateNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_);
                return cb_createNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_;
            }

            // Entry point for Java's createNodeView. It converts the raw handles to managed peers
            // with DoNotTransfer, because those references belong to the Java caller and must not
            // be released here.
            static IntPtr n_CreateNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
            {
                var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode.BaseNodeViewHolder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var p0 = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer);
                var p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object>(native_p1, JniHandleOwnership.DoNotTransfer);
                // The ! operators only silence nullable warnings, so a null Java argument still
                // arrives as null. The returned View is converted to a new local reference, which
                // Java receives as the method's result.
                return JNIEnv.ToLocalJniHandle(__this.CreateNodeView(p0!, p1!));
            }

            // Abstract, so every managed subclass must implement it; it runs when Java calls
            // createNodeView on the subclass's Java object.
            [global::Android.Runtime.Register("createNodeView", "(Lcom/unnamed/b/atv/model/TreeNode;Ljava/lang/Object;)Landroid/view/View;", "GetCreateNodeView_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_Handler")]
            public abstract global::Android.Views.View CreateNodeView(global::Com.Unnamed.B.Atv.Model.TreeNode p0, global::Java.Lang.Object p1);

            // Cached delegate for toggle calls arriving from Java; built by GetToggle_ZHandler as
            // for createNodeView.
            static Delegate? cb_toggle_Z;

            static Delegate GetToggle_ZHandler()
            {
                if (cb_toggle_Z is null)
                    cb_toggle_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V)n_Toggle_Z);
                return cb_toggle_Z;
            }

            // Forwards Java's toggle(boolean) to the virtual Toggle, so a managed override runs
            // when there is one.
            static void n_Toggle_Z(IntPtr jnienv, IntPtr native__this, bool p0)
            {
                var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode.BaseNodeViewHolder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.Toggle(p0);
            }

            [global::Android.Runtime.Register("toggle", "(Z)V", "GetToggle_ZHandler")]
            public virtual unsafe void Toggle(bool p0)
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                // When this is exactly the bound type, the call is virtual. For a managed
                // subclass, the Java implementation of the declaring class is called
                // non-virtually, so calling base.Toggle from an override runs the Java code and
                // does not loop back into the override.
                _members.InstanceMethods.InvokeVirtualVoidMethod("toggle.(Z)V", this, __args);
            }

            // Cached delegate for toggleSelectionMode calls arriving from Java, built on first
            // request.
            static Delegate? cb_toggleSelectionMode_Z;

            static Delegate GetToggleSelectionMode_ZHandler()
            {
                if (cb_toggleSelectionMode_Z is null)
                    cb_toggleSelectionMode_Z = JNINativeWrapper.CreateDelegate((_JniMarshal_PPZ_V)n_ToggleSelectionMode_Z);
                return cb_toggleSelectionMode_Z;
            }

            static void n_ToggleSelectionMode_Z(IntPtr jnienv, IntPtr native__this, bool p0)
            {
                var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode.BaseNodeViewHolder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                // Forwards to the virtual ToggleSelectionMode, so a managed override answers Java.
                __this.ToggleSelectionMode(p0);
            }

            [global::Android.Runtime.Register("toggleSelectionMode", "(Z)V", "GetToggleSelectionMode_ZHandler")]
            public virtual unsafe void ToggleSelectionMode(bool p0)
            {
                var __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0);
                // Dispatches as Toggle does, so base.ToggleSelectionMode from an override reaches
                // the Java implementation.
                _members.InstanceMethods.InvokeVirtualVoidMethod("toggleSelectionMode.(Z)V", this, __args);
            }

            // Cached delegates for getContainerStyle and setContainerStyle arriving from Java,
            // each built on its first request.
            static Delegate? cb_getContainerStyle;

            static Delegate GetGetContainerStyleHandler()
            {
                if (cb_getContainerStyle is null)
                    cb_getContainerStyle = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_I)n_GetContainerStyle);
                return cb_getContainerStyle;
            }

            static int n_GetContainerStyle(IntPtr jnienv, IntPtr native__this)
            {
                var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode.BaseNodeViewHolder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                // Reads the property, so an override of ContainerStyle's getter supplies the int
                // that Java's getContainerStyle() returns.
                return __this.ContainerStyle;
            }

            static Delegate? cb_setContainerStyle_I;

            static Delegate GetSetContainerStyle_IHandler()
            {
                if (cb_setContainerStyle_I is null)
                    cb_setContainerStyle_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V)n_SetContainerStyle_I);
                return cb_setContainerStyle_I;
            }

            static void n_SetContainerStyle_I(IntPtr jnienv, IntPtr native__this, int p0)
            {
                var __this = global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode.BaseNodeViewHolder>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                // Assigns through the property, so an override of the setter receives the value
                // Java passes to setContainerStyle(int).
                __this.ContainerStyle = p0;
            }

            // One virtual property covers both Java methods. Overriding its getter overrides
            // getContainerStyle and overriding its setter overrides setContainerStyle, each
            // through its own handler.
            public virtual unsafe int ContainerStyle
            {
                [global::Android.Runtime.Register("getContainerStyle", "()I", "GetGetContainerStyleHandler")]
                get { return _members.InstanceMethods.InvokeVirtualInt32Method("getContainerStyle.()I", this, null); }
                [global::Android.Runtime.Register("setContainerStyle", "(I)V", "GetSetContainerStyle_IHandler")]
                set
                {
                    var __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(value);
                    // Both accessors dispatch as Toggle does: virtual for the bound type,
                    // non-virtual to the Java code from a managed subclass.
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setContainerStyle.(I)V", this, __args);
                }
            }
        }

        // Binding of com.unnamed.b.atv.model.TreeNode$TreeNodeClickListener.
        [global::Android.Runtime.Register("com/unnamed/b/atv/model/TreeNode$TreeNodeClickListener", "", "Com.Unnamed.B.Atv.Model.TreeNode/ITreeNodeClickListenerInvoker")]
        public interface ITreeNodeClickListener : IJavaObject, IJavaPeerable
        {
            /// <summary>
            /// The connector names both the handler method and the class that holds it, because the
            /// interface cannot hold one. onClick calls from Java on a managed implementation are
            /// wired to ITreeNodeClickListenerInvoker's handler.
            /// </summary>
            [global::Android.Runtime.Register("onClick", "(Lcom/unnamed/b/atv/model/TreeNode;Ljava/lang/Object;)V", "GetOnClick_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_Handler:Com.Unnamed.B.Atv.Model.TreeNode/ITreeNodeClickListenerInvoker")]
            void OnClick(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1);
        }

        /// <summary>
        /// Wraps a listener implemented in Java, so that GetObject can return an
        /// ITreeNodeClickListener for it. The interface's Register attribute names this class as
        /// the invoker.
        /// </summary>
        [global::Android.Runtime.Register("com/unnamed/b/atv/model/TreeNode$TreeNodeClickListener", DoNotGenerateAcw = true)]
        internal class ITreeNodeClickListenerInvoker : global::Java.Lang.Object, ITreeNodeClickListener
        {
            static readonly JniPeerMembers _members = new XAPeerMembers("com/unnamed/b/atv/model/TreeNode$TreeNodeClickListener", typeof(ITreeNodeClickListenerInvoker));

            public override global::Java.Interop.JniPeerMembers JniPeerMembers
            {
                get { return _members; }
            }

            /// <summary>
            /// Built by the runtime around an existing handle; transfer follows the same rules as
            /// the other wrapping constructors.
            /// </summary>
            public ITreeNodeClickListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            static Delegate? cb_onClick;

            /// <summary>
            /// Builds the onClick callback delegate once and keeps it in cb_onClick.
            /// </summary>
            static Delegate GetOnClick_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_Handler()
            {
                if (cb_onClick is null)
                    cb_onClick = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_V)n_OnClick);
                return cb_onClick;
            }

            /// <summary>
            /// Resolves the Java this as the interface, so the call reaches any managed
            /// implementation (the Implementor or an app class), not only this invoker.
            /// </summary>
            static void n_OnClick(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
            {
                var __this = global::Java.Lang.Object.GetObject<ITreeNodeClickListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.OnClick(global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer),
                    global::Java.Lang.Object.GetObject<global::Java.Lang.Object>(native_p1, JniHandleOwnership.DoNotTransfer));
            }

            /// <summary>
            /// Sends both arguments as handles to the wrapped Java listener's onClick, with null
            /// passed as a null reference.
            /// </summary>
            public unsafe void OnClick(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1)
            {
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                __args[1] = new JniArgumentValue((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p1).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onClick.(Lcom/unnamed/b/atv/model/TreeNode;Ljava/lang/Object;)V", this, __args);
            }
        }

        public partial class TreeNodeClickEventArgs : global::System.EventArgs
        {
            /// <summary>
            /// Carries onClick's two arguments, unchanged, to the event handlers.
            /// </summary>
            public TreeNodeClickEventArgs(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1)
            {
                this.p0 = p0;
                this.p1 = p1;
            }

            global::Com.Unnamed.B.Atv.Model.TreeNode? p0;
            public global::Com.Unnamed.B.Atv.Model.TreeNode? P0 { get { return p0; } }

            global::Java.Lang.Object? p1;
            public global::Java.Lang.Object? P1 { get { return p1; } }
        }

        [global::Android.Runtime.Register("mono/com/unnamed/b/atv/model/TreeNode_TreeNodeClickListenerImplementor")]
        internal sealed partial class ITreeNodeClickListenerImplementor : global::Java.Lang.Object, ITreeNodeClickListener
        {
            object? sender;

            /// <summary>
            /// Starts an instance of the Java class named in this type's Register attribute, whose
            /// onClick calls back into OnClick below. sender becomes the source passed to every
            /// handler.
            /// </summary>
            public ITreeNodeClickListenerImplementor(object? sender)
                : base(global::Android.Runtime.JNIEnv.StartCreateInstance("mono/com/unnamed/b/atv/model/TreeNode_TreeNodeClickListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
            {
                // Completes the Java construction that StartCreateInstance began in the base
                // constructor call.
                global::Android.Runtime.JNIEnv.FinishCreateInstance(((global::Java.Lang.Object)this).Handle, "()V");
                this.sender = sender;
            }

#pragma warning disable 0649
            /// <summary>
            /// Handlers are combined into this field; __IsEmpty reports whether any are left.
            /// </summary>
            public EventHandler<TreeNodeClickEventArgs>? Handler;
#pragma warning restore 0649

            public void OnClick(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1)
            {
                // Copying Handler to a local first means a handler removed on another thread
                // between the check and the call cannot turn the call into a null invocation. With
                // no handlers the click is dropped.
                var __h = Handler;
                if (__h != null)
                    __h(sender, new TreeNodeClickEventArgs(p0, p1));
            }

            internal static bool __IsEmpty(ITreeNodeClickListenerImplementor value)
            {
                // True once no handlers remain, so a caller can tell that this listener no longer
                // forwards anything.
                return value.Handler == null;
            }
        }

        // Binding of com.unnamed.b.atv.model.TreeNode$TreeNodeLongClickListener.
        [global::Android.Runtime.Register("com/unnamed/b/atv/model/TreeNode$TreeNodeLongClickListener", "", "Com.Unnamed.B.Atv.Model.TreeNode/ITreeNodeLongClickListenerInvoker")]
        public interface ITreeNodeLongClickListener : IJavaObject, IJavaPeerable
        {
            /// <summary>
            /// Same connector scheme as onClick. The bool result goes back to Java as onLongClick's
            /// return value.
            /// </summary>
            [global::Android.Runtime.Register("onLongClick", "(Lcom/unnamed/b/atv/model/TreeNode;Ljava/lang/Object;)Z", "GetOnLongClick_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_Handler:Com.Unnamed.B.Atv.Model.TreeNode/ITreeNodeLongClickListenerInvoker")]
            bool OnLongClick(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1);
        }

        [global::Android.Runtime.Register("com/unnamed/b/atv/model/TreeNode$TreeNodeLongClickListener", DoNotGenerateAcw = true)]
        internal class ITreeNodeLongClickListenerInvoker : global::Java.Lang.Object, ITreeNodeLongClickListener
        {
            static readonly JniPeerMembers _members = new XAPeerMembers("com/unnamed/b/atv/model/TreeNode$TreeNodeLongClickListener", typeof(ITreeNodeLongClickListenerInvoker));

            public override global::Java.Interop.JniPeerMembers JniPeerMembers
            {
                get { return _members; }
            }

            public ITreeNodeLongClickListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            static Delegate? cb_onLongClick;

            /// <summary>
            /// Builds the onLongClick callback delegate once and keeps it in cb_onLongClick.
            /// </summary>
            static Delegate GetOnLongClick_Lcom_unnamed_b_atv_model_TreeNode_Ljava_lang_Object_Handler()
            {
                if (cb_onLongClick is null)
                    cb_onLongClick = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_Z)n_OnLongClick);
                return cb_onLongClick;
            }

            static bool n_OnLongClick(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
            {
                var __this = global::Java.Lang.Object.GetObject<ITreeNodeLongClickListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                // Resolves the Java this as the interface and returns the managed implementation's
                // answer to Java.
                return __this.OnLongClick(global::Java.Lang.Object.GetObject<global::Com.Unnamed.B.Atv.Model.TreeNode>(native_p0, JniHandleOwnership.DoNotTransfer),
                    global::Java.Lang.Object.GetObject<global::Java.Lang.Object>(native_p1, JniHandleOwnership.DoNotTransfer));
            }

            public unsafe bool OnLongClick(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1)
            {
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
                __args[1] = new JniArgumentValue((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object)p1).Handle);
                // Passes the arguments as handles and returns the wrapped Java listener's boolean.
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("onLongClick.(Lcom/unnamed/b/atv/model/TreeNode;Ljava/lang/Object;)Z", this, __args);
            }
        }

        public partial class TreeNodeLongClickEventArgs : global::System.EventArgs
        {
            /// <summary>
            /// handled is the starting value of Handled, which the Implementor sets to true.
            /// </summary>
            public TreeNodeLongClickEventArgs(bool handled, global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1)
            {
                this.handled = handled;
                this.p0 = p0;
                this.p1 = p1;
            }

            bool handled;
            /// <summary>
            /// Settable so that each handler can change whether the long click counts as consumed.
            /// </summary>
            public bool Handled { get { return handled; } set { handled = value; } }

            global::Com.Unnamed.B.Atv.Model.TreeNode? p0;
            public global::Com.Unnamed.B.Atv.Model.TreeNode? P0 { get { return p0; } }

            global::Java.Lang.Object? p1;
            public global::Java.Lang.Object? P1 { get { return p1; } }
        }

        [global::Android.Runtime.Register("mono/com/unnamed/b/atv/model/TreeNode_TreeNodeLongClickListenerImplementor")]
        internal sealed partial class ITreeNodeLongClickListenerImplementor : global::Java.Lang.Object, ITreeNodeLongClickListener
        {
            object? sender;

            /// <summary>
            /// Same construction as the click Implementor, for the long-click Java class.
            /// </summary>
            public ITreeNodeLongClickListenerImplementor(object? sender)
                : base(global::Android.Runtime.JNIEnv.StartCreateInstance("mono/com/unnamed/b/atv/model/TreeNode_TreeNodeLongClickListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
            {
                global::Android.Runtime.JNIEnv.FinishCreateInstance(((global::Java.Lang.Object)this).Handle, "()V");
                this.sender = sender;
            }

#pragma warning disable 0649
            public EventHandler<TreeNodeLongClickEventArgs>? Handler;
#pragma warning restore 0649

            public bool OnLongClick(global::Com.Unnamed.B.Atv.Model.TreeNode? p0, global::Java.Lang.Object? p1)
            {
                var __h = Handler;
                // With no handlers the long click is reported to Java as not handled (false).
                if (__h == null)
                    return false;
                // Handled starts true, so a handler that leaves it alone reports the long click as
                // consumed. All handlers share one args object, so the value after the last
                // handler wins: if A sets it to false and B leaves it alone, false is returned.
                var __e = new TreeNodeLongClickEventArgs(true, p0, p1);
                __h(sender, __e);
                return __e.Handled;
            }

            internal static bool __IsEmpty(ITreeNodeLongClickListenerImplementor value)
            {
                // True once no handlers remain.
                return value.Handler == null;
            }
        }
    }
}
