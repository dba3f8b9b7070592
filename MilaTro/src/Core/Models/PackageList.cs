using System;
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace MilaTro.Core.Models
{
    /// <summary>
    /// The result structure returned by the NewdayWS API
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "unactivatedentitlements")]
    public class UnactivatedEntitlements
    {
        /// <summary>
        /// Entitlements results from the get_unactivated_entitlements
        /// </summary>
        private List<UnactivatedEntitlement> entitlemenets;

        private string tempSuccess;

        private string message = null;
        
        /// <summary>
        /// Gets or sets the array of unactivated entitlements result of the
        /// API call for this class get_unactivated_entitlements
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("unactivatedentitlement")]
        public List<UnactivatedEntitlement> Entitlemenets
        {
            get
            {
                // Null when the response has no unactivatedentitlement elements. It is never an
                // empty list.
                return this.entitlemenets;
            }
            set
            {
                this.entitlemenets = value;
            }
        }

        /// <summary>
        /// Gets or sets the temporary success value
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("success")]
        public string TempSuccess
        {
            get
            {
                return this.tempSuccess;
            }
            set
            {
                this.tempSuccess = value;
            }
        }

        /// <summary>
        /// Gets the success value
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool Success
        {
            get
            {
                // Throws NullReferenceException when the response has no success element. Only
                // "true", in any case, counts as success.
                return this.TempSuccess.Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Gets or sets the message
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("message")]
        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
            }
        }
    }

    /// <summary>
    /// This class is to keep track of all the available products
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "AvailableProducts")]
    public class AvailableProducts
    {
        /// <summary>
        /// List of all the Products available
        /// </summary>
        private List<Product> createDate;

        /// <summary>
        /// Gets or sets the list of available products
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Product")]
        public List<Product> Products
        {
            get
            {
                // The backing field is named createDate but holds the product list. It is null
                // when no Product elements are present.
                return this.createDate;
            }
            set
            {
                this.createDate = value;
            }
        }
    }
        
    /// <summary>
    /// Class that keeps track of an unactivated entitlement
    /// </summary>
    public class UnactivatedEntitlement
    {
        /// <summary>
        /// Product Key for the file 
        /// </summary>
        private string oraclePartNumber;
        
        /// <summary>
        /// Gets or sets the entitlement id (oraclePartNumber)
        /// </summary>
        public string oraclepartnumber
        {
            get
            {
                return this.oraclePartNumber;
            }
            set
            {
                this.oraclePartNumber = value;
            }
        }
    }
}
