/*
 * Backs a license-update tab page. Prepare copies device and product details out of a JSON bundle
 * into public fields. An AddAdditionalTabsMessage from the messenger is forwarded to a
 * view-supplied callback.
 */
using Android.Util;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using IxlaDor;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.Utils;
using MilaTro.Core.Utils.Interfaces;

namespace MilaTro.Core.ViewModels
{
    public class UpdateLicenseTabPageViewModel : MvxViewModel<MvxBundle>
    {
        private MvxSubscriptionToken _addAdditionalTabsMessageToken;
        public Action AddAdditionalTabs { get; set; }

        public string _versionKey, _serial , _hardware;
        public DeviceType _deviceType;
        public Product _product;

        public UpdateLicenseTabPageViewModel(IMvxMessenger mvxMessenger)
        {
            var messenger = mvxMessenger;
            // The token is kept in a field because MvvmCross messenger subscriptions are weak by
            // default and last only while their token is referenced.
            _addAdditionalTabsMessageToken = messenger.Subscribe<AddAdditionalTabsMessage>(AddAdditionalTabsMessageReceived);
        }

        private void AddAdditionalTabsMessageReceived(AddAdditionalTabsMessage obj)
        {
            // If no view has assigned the callback yet, the message is ignored.
            AddAdditionalTabs?.Invoke();
        }

        public override void Prepare(MvxBundle parameter)
        {
            // The version key, serial, hardware and device type are read together only when
            // "versionKey" is present. Otherwise they keep their null or default values.
            if(parameter.Data.ContainsKey("versionKey"))
            {
                _versionKey = parameter.Read<string>("versionKey");
                _serial = parameter.Read<string>("serial");
                _hardware = parameter.Read<string>("hardware");
                _deviceType = parameter.Read<DeviceType>("deviceType");
            }
            // The product is read independently of the device fields and stays null when absent.
            if (parameter.Data.ContainsKey("product"))
            {
                _product = parameter.Read<Product>("product");
            }

        }
    }
}
