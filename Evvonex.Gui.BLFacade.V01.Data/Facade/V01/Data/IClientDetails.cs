/*
 * Holds the editable record of one client: dates, name, title, gender, addresses, phone and fax
 * numbers, email, insurances, physician, referral, social security number and comment. It does not
 * extend IBaseData, so it carries none of that interface's members.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ClientDetails, as the presenters read it.</summary>
   public interface IClientDetails
   {
      /// <summary>
      /// ClientId is the only member without a setter, so callers cannot change a client's id
      /// through this interface.
      /// </summary>
      StringField ClientId { get; }
      /// <summary>
      /// The dates are plain DateTime values, so callers can set them freely.
      /// </summary>
      DateTime CreationDate { get; set; }
      DateTime ModificationDate { get; set; }
      DateTime BirthDate { get; set; }
      StringField State { get; set; }
      StringField City { get; set; }
      StringField ZipCode { get; set; }
      StringField Address3 { get; set; }
      StringField Address2 { get; set; }
      StringField Address1 { get; set; }
      StringField LastName { get; set; }
      StringField FirstName { get; set; }
      StringField Title { get; set; }
      /// <summary>
      /// Gender is the shared enum, not a StringField like the other text fields.
      /// </summary>
      Evvonex.Gui.BLFacade.Gender Gender { get; set; }
      StringField Insurance2Number { get; set; }
      StringField Insurance2 { get; set; }
      StringField Insurance1Number { get; set; }
      StringField Insurance1 { get; set; }
      StringField Physician { get; set; }
      StringField Referral { get; set; }
      StringField SocialSecurityNumber { get; set; }
      StringField FaxNumber { get; set; }
      StringField EmailAddress { get; set; }
      StringField BusinessPhone { get; set; }
      StringField MobilePhone { get; set; }
      StringField HomePhone { get; set; }
      StringField Comment { get; set; }
   }
}
