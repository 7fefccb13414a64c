// Stand-in for the business layer's public personal data editor (Evvonex.Bl.Clientdataeditor): the
// client's address data, edited as a copy and taken over by the client data editor.
using System;
using System.Collections.Generic;
using Evvonex.Bl.Office;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class PublicPersonalDataEditor : IPublicPersonalDataEditor
   {
      /// <summary>The fields and the maximum size the office database keeps of each.</summary>
      private static readonly Dictionary<string, int> MaximumSizes = new Dictionary<string, int>
      {
         { "ClientID", 20 }, { "FirstName", 40 }, { "LastName", 40 }, { "Title", 20 }, { "Address0", 50 }, { "Address1", 50 },
         { "Address2", 50 }, { "City", 40 }, { "State", 40 }, { "ZipCode", 10 }, { "InsuranceName0", 40 }, { "InsuranceName1", 40 },
         { "InsuranceNumber0", 20 }, { "InsuranceNumber1", 20 }, { "Physician", 40 }, { "Referral", 40 }, { "SocialSecurityNumber", 20 },
         { "FaxNumber", 20 }, { "EMail", 60 }, { "WorkPhoneNumber", 20 }, { "MobilePhoneNumber", 20 }, { "HomePhoneNumber", 20 }, { "Comment", 255 },
      };

      private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
      private Gender _gender;
      private DateTime _birthDate;
      private DateTime _creationDate;

      internal PublicPersonalDataEditor(ClientRecord client)
      {
         foreach (var name in MaximumSizes.Keys)
         {
            _values[name] = client.Get(name);
         }
         _values["ClientID"] = client.Id;
         _gender = client.Gender;
         _birthDate = client.BirthDate;
         _creationDate = client.CreationDate;
      }

      internal void CopyTo(ClientRecord client)
      {
         foreach (var pair in _values)
         {
            client.Set(pair.Key, pair.Value);
         }
         client.Id = _values["ClientID"];
         client.Gender = _gender;
         client.BirthDate = _birthDate;
         client.CreationDate = _creationDate;
      }

      private IStringField Get(string name) => new StringField(_values[name], MaximumSizes[name]);

      private void Set(string name, string value)
      {
         value = value ?? "";
         _values[name] = value.Length > MaximumSizes[name] ? value.Substring(0, MaximumSizes[name]) : value;
      }

      public IStringField GetClientID() => Get("ClientID");
      public void SetClientID(string value) => Set("ClientID", value);
      public IStringField GetFirstName() => Get("FirstName");
      public void SetFirstName(string value) => Set("FirstName", value);
      public IStringField GetLastName() => Get("LastName");
      public void SetLastName(string value) => Set("LastName", value);
      public IStringField GetTitle() => Get("Title");
      public void SetTitle(string value) => Set("Title", value);
      public IStringField GetAddressLine(int index) => Get("Address" + index);
      public void SetAddressLine(int index, string value) => Set("Address" + index, value);
      public IStringField GetCity() => Get("City");
      public void SetCity(string value) => Set("City", value);
      public IStringField GetState() => Get("State");
      public void SetState(string value) => Set("State", value);
      public IStringField GetZipCode() => Get("ZipCode");
      public void SetZipCode(string value) => Set("ZipCode", value);
      public IStringField GetInsuranceName(int index) => Get("InsuranceName" + index);
      public void SetInsuranceName(int index, string value) => Set("InsuranceName" + index, value);
      public IStringField GetInsuranceNumber(int index) => Get("InsuranceNumber" + index);
      public void SetInsuranceNumber(int index, string value) => Set("InsuranceNumber" + index, value);
      public IStringField GetPhysician() => Get("Physician");
      public void SetPhysician(string value) => Set("Physician", value);
      public IStringField GetReferral() => Get("Referral");
      public void SetReferral(string value) => Set("Referral", value);
      public IStringField GetSocialSecurityNumber() => Get("SocialSecurityNumber");
      public void SetSocialSecurityNumber(string value) => Set("SocialSecurityNumber", value);
      public IStringField GetFaxNumber() => Get("FaxNumber");
      public void SetFaxNumber(string value) => Set("FaxNumber", value);
      public IStringField GetEMail() => Get("EMail");
      public void SetEMail(string value) => Set("EMail", value);
      public IStringField GetWorkPhoneNumber() => Get("WorkPhoneNumber");
      public void SetWorkPhoneNumber(string value) => Set("WorkPhoneNumber", value);
      public IStringField GetMobilePhoneNumber() => Get("MobilePhoneNumber");
      public void SetMobilePhoneNumber(string value) => Set("MobilePhoneNumber", value);
      public IStringField GetHomePhoneNumber() => Get("HomePhoneNumber");
      public void SetHomePhoneNumber(string value) => Set("HomePhoneNumber", value);
      public IStringField GetComment() => Get("Comment");
      public void SetComment(string value) => Set("Comment", value);
      public Gender GetGender() => _gender;
      public void SetGender(Gender value) => _gender = value;
      public DateTime GetBirthDate() => _birthDate;
      public void SetBirthDate(DateTime value) => _birthDate = value;
      public DateTime GetCreationDate() => _creationDate;
      public void SetCreationDate(DateTime value) => _creationDate = value;

      public void Dispose()
      {
      }
   }
}
