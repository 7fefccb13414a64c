// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): personal data,
// audiograms per source and side with their curves and cursor, REM data and the lifestyle profile.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   public interface IPublicPersonalDataEditor : IDisposable
   {
      IStringField GetClientID(); void SetClientID(string value); IStringField GetFirstName(); void SetFirstName(string value);
      IStringField GetLastName(); void SetLastName(string value); IStringField GetTitle(); void SetTitle(string value);
      IStringField GetAddressLine(int index); void SetAddressLine(int index, string value); IStringField GetCity(); void SetCity(string value);
      IStringField GetState(); void SetState(string value); IStringField GetZipCode(); void SetZipCode(string value);
      IStringField GetInsuranceName(int index); void SetInsuranceName(int index, string value);
      IStringField GetInsuranceNumber(int index); void SetInsuranceNumber(int index, string value);
      IStringField GetPhysician(); void SetPhysician(string value); IStringField GetReferral(); void SetReferral(string value);
      IStringField GetSocialSecurityNumber(); void SetSocialSecurityNumber(string value); IStringField GetFaxNumber(); void SetFaxNumber(string value);
      IStringField GetEMail(); void SetEMail(string value); IStringField GetWorkPhoneNumber(); void SetWorkPhoneNumber(string value);
      IStringField GetMobilePhoneNumber(); void SetMobilePhoneNumber(string value); IStringField GetHomePhoneNumber(); void SetHomePhoneNumber(string value);
      IStringField GetComment(); void SetComment(string value);
      Gender GetGender(); void SetGender(Gender value); DateTime GetBirthDate(); void SetBirthDate(DateTime value);
      DateTime GetCreationDate(); void SetCreationDate(DateTime value);
   }
}
