/*
 * Holds a client's identifying and contact details as plain properties for the GUI, with no logic
 * beyond initial values. The constructor gives every text property its own empty StringField and
 * wraps the given id in ClientId. The dates keep DateTime's default value, and Gender starts as
 * female, until a caller sets them.
 */
using System;
using Evvonex.Audiology;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
	/// <summary>
	/// Main client data (historically also called personal data, but this includes for example the client ID). 
    /// These are the general details of a client that identify this person in first place.
    /// </summary>
    public class ClientDetails : IClientDetails
    {
        /// <summary>
        /// Constructor which sets the ID of the object based on a string argument.
        /// </summary>
        /// <param name="clientId">Unique string that identifies this client</param>
        internal ClientDetails( string clientId )
        {
			// Each StringField property gets a separate instance, so none starts null and no two
			// properties share one field object. Callers can still replace any of them except
			// ClientId through the public setters.
			State = new Evvonex.Gui.Common.StringField();
            City = new Evvonex.Gui.Common.StringField();
            ZipCode = new Evvonex.Gui.Common.StringField();
            Address3 = new Evvonex.Gui.Common.StringField();
            Address2 = new Evvonex.Gui.Common.StringField();
            Address1 = new Evvonex.Gui.Common.StringField();
            LastName = new Evvonex.Gui.Common.StringField();
            FirstName = new Evvonex.Gui.Common.StringField();
            Title = new Evvonex.Gui.Common.StringField();
            Insurance2Number = new Evvonex.Gui.Common.StringField();
            Insurance2 = new Evvonex.Gui.Common.StringField();
            Insurance1Number = new Evvonex.Gui.Common.StringField();
            Insurance1 = new Evvonex.Gui.Common.StringField();
            Physician = new Evvonex.Gui.Common.StringField();
            Referral = new Evvonex.Gui.Common.StringField();
            SocialSecurityNumber = new Evvonex.Gui.Common.StringField();
            FaxNumber = new Evvonex.Gui.Common.StringField();
            EmailAddress = new Evvonex.Gui.Common.StringField();
            BusinessPhone = new Evvonex.Gui.Common.StringField();
            MobilePhone = new Evvonex.Gui.Common.StringField();
            HomePhone = new Evvonex.Gui.Common.StringField();
            Comment = new Evvonex.Gui.Common.StringField();
            // ClientId is the only field built from the constructor argument, and its private
            // setter means it cannot be replaced after construction.
            ClientId = new Evvonex.Gui.Common.StringField(clientId);
        }

        #region Client Identification

        public StringField ClientId { get; private set; }

        /// <summary>
        /// CreationDate, ModificationDate and BirthDate are not set in the constructor, so they
        /// hold DateTime's default value until assigned.
        /// </summary>
        public DateTime CreationDate { get; set; }

        public DateTime ModificationDate { get; set; }

        #endregion


        #region Personal Data

        /// <summary>
        /// This property sets or returns the birth date of this subject.
        /// </summary>
        public DateTime BirthDate { get; set; }

        public StringField State { get; set; }
        public StringField City { get; set; }
        public StringField ZipCode { get; set; }
        public StringField Address3 { get; set; }
        public StringField Address2 { get; set; }
        public StringField Address1 { get; set; }

        public StringField LastName { get; set; }
        public StringField FirstName { get; set; }
        public StringField Title { get; set; }
        /// <summary>
        /// Plain wrapper over _gender, with no validation or change notification.
        /// </summary>
        public Evvonex.Gui.BLFacade.Gender Gender
        {
            get
            {
                return _gender;
            }
            set
            {
                _gender = value;
            }
        }
        /// <summary>
        /// A new instance reports female until Gender is assigned.
        /// </summary>
        private Evvonex.Gui.BLFacade.Gender _gender = Evvonex.Gui.BLFacade.Gender.female;

        public StringField Insurance2Number { get; set; }
        public StringField Insurance2 { get; set; }
        public StringField Insurance1Number { get; set; }
        public StringField Insurance1 { get; set; }
        public StringField Physician { get; set; }
        public StringField Referral { get; set; }
        public StringField SocialSecurityNumber { get; set; }

        public StringField FaxNumber { get; set; }
        public StringField EmailAddress { get; set; }
        public StringField BusinessPhone { get; set; }
        public StringField MobilePhone { get; set; }
        public StringField HomePhone { get; set; }

        public StringField Comment { get; set; }

        #endregion
    }
}
