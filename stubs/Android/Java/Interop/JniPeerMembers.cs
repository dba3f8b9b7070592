// Stand-in of Java.Interop's peer members, JNI value types and IJavaPeerable used by the modern bindings (e.g. AndroidTreeView).
using System;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable
    {
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
    }

    /// <summary>
    /// Holds only a handle, without Java.Interop's reference type (local, global or weak global) or
    /// IsValid.
    /// </summary>
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    /// <summary>
    /// Only bool, int, long and reference constructors exist here, unlike Java.Interop's struct,
    /// which also takes byte, char, short, float and double values.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] bool z;
        [FieldOffset(0)] int i;
        [FieldOffset(0)] long j;
        [FieldOffset(0)] IntPtr l;

        public JniArgumentValue(bool value) { this = default; z = value; }
        public JniArgumentValue(int value) { this = default; i = value; }
        public JniArgumentValue(long value) { this = default; j = value; }
        public JniArgumentValue(IntPtr value) { this = default; l = value; }
    }

    public sealed class JniType
    {
        public JniType(string classname) { PeerReference = new JniObjectReference(Jvm.FindClass(classname)); }
        public JniObjectReference PeerReference { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters) { TypeParameters = typeParameters; }
        public string[] TypeParameters { get; }
    }

    public class JniPeerMembers
    {
        JniType type;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            InstanceFields = new JniInstanceFields();
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType => type ??= new JniType(JniPeerTypeName);
        public JniInstanceMethods InstanceMethods { get; }
        public JniInstanceFields InstanceFields { get; }

        // Members are named "name.signature". A peer of a managed subclass gets the Java class's own method (its base implementation).
        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
                new JniObjectReference(Jvm.Allocate(members.JniPeerTypeName, constructorSignature));

            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) =>
                Jvm.Construct(self.PeerReference.Handle, constructorSignature, Jvm.Args(constructorSignature, (JValue*)parameters));

            public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)Invoke(encodedMember, self, parameters);

            public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Invoke(encodedMember, self, parameters);

            public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke(encodedMember, self, parameters);

            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
                new JniObjectReference(Jvm.NewRef(Invoke(encodedMember, self, parameters)));

            object Invoke(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                int dot = encodedMember.IndexOf('.');
                string signature = encodedMember.Substring(dot + 1);
                return Jvm.Dispatch(Jvm.Value(self.PeerReference.Handle), encodedMember.Substring(0, dot), signature,
                    Jvm.Args(signature, (JValue*)parameters), self.GetType() == members.ManagedPeerType);
            }
        }

        // Fields are named "name.descriptor" and read from the Java stand-in's field of that name.
        public sealed class JniInstanceFields
        {
            internal JniInstanceFields() { }

            /// <summary>
            /// Only the name before the dot finds the field, and the descriptor is never matched,
            /// unlike JNI, which looks a field up by both name and signature.
            /// </summary>
            public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self)
            {
                var target = Jvm.Value(self.PeerReference.Handle);
                return new JniObjectReference(Jvm.NewRef(Jvm.Field(encodedMember, target).GetValue(target)));
            }

            public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value)
            {
                var target = Jvm.Value(self.PeerReference.Handle);
                Jvm.Field(encodedMember, target).SetValue(target, Jvm.Value(value.Handle));
            }
        }
    }
}
