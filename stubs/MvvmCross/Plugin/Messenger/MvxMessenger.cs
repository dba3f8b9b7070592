// Stands in for MvvmCross's messenger plugin: typed messages, weak subscriptions kept alive by their token.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; private set; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    // Holds the delivery action, so a weak subscription lives as long as its token does.
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action<MvxSubscriptionToken> unsubscribe;
        private readonly object deliveryAction;

        internal MvxSubscriptionToken(object id, Action<MvxSubscriptionToken> unsubscribe, object deliveryAction)
        {
            Id = id;
            this.unsubscribe = unsubscribe;
            this.deliveryAction = deliveryAction;
        }

        internal object Id { get; }

        public void Dispose() => unsubscribe(this);
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        // Refers to nothing that refers to the token, so a weak subscription dies with its token.
        private class Subscription
        {
            public readonly object Id = new object();
            public object Strong;
            public WeakReference Weak;
            public Action<object, object> Invoke;

            public object Action => Strong ?? Weak.Target;
        }

        private readonly Dictionary<Type, List<Subscription>> subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// The tag argument is ignored in this stub, whereas MvvmCross keeps it so subscriptions
        /// can be counted and queried by tag.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
        {
            var subscription = new Subscription { Invoke = (action, message) => ((Action<TMessage>)action)((TMessage)message) };
            if (reference == MvxReference.Strong)
                subscription.Strong = deliveryAction;
            else
                subscription.Weak = new WeakReference(deliveryAction);
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(typeof(TMessage), out var list))
                    subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                list.Add(subscription);
            }
            return new MvxSubscriptionToken(subscription.Id, Unsubscribe<TMessage>, deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
        {
            lock (subscriptions)
                if (subscriptions.TryGetValue(typeof(TMessage), out var list))
                    list.RemoveAll(s => s.Id == subscriptionId.Id);
        }

        // Delivers on the publishing thread to every live subscriber of the message's type; dead weak ones are dropped.
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<(Subscription, object)> live;
            lock (subscriptions)
            {
                // Subscribers are looked up by the message's runtime type, so a derived message
                // published through a base-typed call reaches the derived type's subscribers;
                // MvvmCross uses TMessage unless it is MvxMessage itself.
                if (!subscriptions.TryGetValue(message.GetType(), out var list))
                    return;
                list.RemoveAll(s => s.Action == null);
                live = list.Select(s => (s, s.Action)).Where(p => p.Item2 != null).ToList();
            }
            foreach (var (subscription, action) in live)
                subscription.Invoke(action, message);
        }
    }
}
