/*
 * Keeps the signed-in account linked to a contact in the external service called through
 * SMService, and records that link through DataAccess. ContactDataMethod fetches the stored
 * external code for the current account and program. ValidaContactID uses that code to choose
 * between registering a new contact, updating an existing one, or updating it with edited profile
 * data, and then stores the resulting contact id in App.SMContactID. SMUpdateAddress pushes an
 * address to the same contact. Every method reads the current account, program and device from
 * static App state, so that state must be set first.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using NorleTro.Models;
using NorleTro.Models.SalesManago;
using Xamarin.Forms;

namespace NorleTro.Services
{
    public class SMLogicService
    {
        /// <summary>
        /// Identifies the link by account, person, origin device type, program and runtime
        /// platform; Observaciones carries a constant tag.
        /// </summary>
        public async Task<ResponseBase<SMConceptosCodigosHomologosEntity>> ContactDataMethod()
        {
            return await DataAccess.DataAccess.SMGetContact(new SMContactAPI()
            {
                IDCuenta = App.CurrentAccount.IDCuenta,
                IDPersona = App.CurrentAccount.IDPersona,
                IDTipoEquipoOrigen = App.IdTipoEquipoOrigen,
                Observaciones = Constants.SALESMANAGO,
                IDPrograma = App.CurrentProgram.IdPrograma,
                SO = Device.RuntimePlatform
            });
        }

        public async Task<String> ValidaContactID(EditUser userData, SMUpdateProperties properties)
        {
            // Stays empty when the program does not register contacts, and an empty string is also
            // returned when any step throws.
            string contactID = "";

            try
            {
                ResponseBase<SMConceptosCodigosHomologosEntity> contactData = await ContactDataMethod();

                // Nothing is sent to the contact service unless the current program has
                // RegistrarSalesManago set.
                if (App.CurrentProgram.RegistrarSalesManago)
                {
                    if (contactData != null)
                    {
                        // No stored external code means there is no contact yet. One is registered
                        // under the account email, and its new id is saved back through DataAccess
                        // so that later calls take the other branch.
                        if (string.IsNullOrEmpty(contactData.Data.CodigoExterno))
                        {
                            SMResponseRegister ContactData = await SMUpsert(false, null);

                            // The result of the save call is only written to the console.
                            Console.WriteLine(await DataAccess.DataAccess.SMSaveContact(new SMContactAPI
                            {
                                IDCuenta = App.CurrentAccount.IDCuenta,
                                IDPersona = App.CurrentAccount.IDPersona,
                                IDTipoEquipoOrigen = App.IdTipoEquipoOrigen,
                                Observaciones = Constants.SALESMANAGO,
                                IDPrograma = App.CurrentProgram.IdPrograma,
                                SO = Device.RuntimePlatform,
                                ContactID = ContactData.contactId
                            }));
                            App.SMContactID = ContactData.contactId;
                            contactID = ContactData.contactId;
                            return contactID;
                        }
                        else
                        {
                            // Looks the contact up by its stored code; an empty contacts list
                            // skips this block and returns the stored code itself.
                            SMResponseUser usuario = await SMService.SMGetUserData(contactData.Data.CodigoExterno);
                            if (usuario.contacts.Count > 0)
                            {
                                SMResponseRegister ContactData;
                                // Without edit data, matching emails lead to a register call.
                                // Different emails lead to the login update, which sends the
                                // contact's stored email in the body and the account's current
                                // email separately.
                                if (userData == null)
                                {
                                    if (usuario.contacts[0].email.Equals(App.CurrentAccount.Email))
                                    {
                                        ContactData = await SMUpsert(false, null);
                                    }
                                    else
                                    {
                                        ContactData = await SMUpsert(true, usuario.contacts[0].email);
                                    }
                                }
                                else
                                {
                                    // With edit data, a null newEmail means the emails already
                                    // match; otherwise the contact's stored email is passed as
                                    // newEmail.
                                    if (usuario.contacts[0].email.Equals(App.CurrentAccount.Email))
                                    {
                                        ContactData = await SMUpsertEditUser(null, userData, properties, usuario);
                                    }
                                    else
                                    {
                                        ContactData = await SMUpsertEditUser(usuario.contacts[0].email, userData, properties, usuario);
                                    }
                                }
                                // Both paths record the returned id in App.SMContactID and also
                                // return it.
                                App.SMContactID = ContactData.contactId;
                                contactID = ContactData.contactId;
                                return contactID;
                            }
                        }
                    }
                    // Reached after a lookup that found no contacts, so the stored external code
                    // is returned unchanged.
                    contactID = contactData.Data.CodigoExterno;
                }

                return contactID;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// When notSameEmail is false, a contact is registered under the account email. When it is
        /// true, the login update is called with actualEmail in the body and the account's current
        /// email as a separate argument. Company, external id, name, phone and customer state are
        /// the same in both cases.
        /// </summary>
        public async Task<SMResponseRegister> SMUpsert(bool notSameEmail, string actualEmail)
        {
            SMResponseRegister UserDataSM;
            if (notSameEmail)
            {
                UserDataSM = await SMService.SMUpdateUserLogin(new SMContactUser()
                {
                    company = Constants.AppName,
                    email = actualEmail,
                    externalId = App.CurrentAccount.IDCuenta,
                    name = App.CurrentAccount.NombresPersonaCuenta,
                    phone = App.CurrentAccount.TelefonoCelular,
                    state = Constants.CUSTOMER
                }, App.CurrentAccount.Email);
            }
            else
            {
                UserDataSM = await SMService.SMRegisterUser(new SMContactUser()
                {
                    company = Constants.AppName,
                    email = App.CurrentAccount.Email,
                    externalId = App.CurrentAccount.IDCuenta,
                    name = App.CurrentAccount.NombresPersonaCuenta,
                    phone = App.CurrentAccount.TelefonoCelular,
                    state = Constants.CUSTOMER
                });
            }

            return UserDataSM;
        }

        /// <summary>
        /// Needs actualUser to hold at least one contact. The body uses the edited email plus the
        /// account's name and phone. The address keeps the contact's current city, street and zip
        /// code, or empty strings when it has none. The country comes from properties and defaults
        /// to Colombia when it is null, empty or whitespace.
        /// </summary>
        public async Task<SMResponseRegister> SMUpsertEditUser(string newEmail, EditUser UserData, SMUpdateProperties properties, SMResponseUser actualUser)
        {
            return await SMService.SMUpdateUser(new SMContactUser()
            {
                company = Constants.AppName,
                email = UserData.Email,
                externalId = App.CurrentAccount.IDCuenta,
                name = App.CurrentAccount.NombresPersonaCuenta,
                phone = App.CurrentAccount.TelefonoCelular,
                state = Constants.CUSTOMER,
                address = new SMAddress()
                {
                    country = string.IsNullOrWhiteSpace(properties.Pais) ? "Colombia" : properties.Pais,
                    city = actualUser.contacts[0].address != null ? actualUser.contacts[0].address.city : "",
                    streetAddress = actualUser.contacts[0].address != null ? actualUser.contacts[0].address.streetAddress : "",
                    zipCode = actualUser.contacts[0].address != null ? actualUser.contacts[0].address.zipCode : ""
                }
            }, properties, newEmail, UserData.FechaNacimiento);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and no exception reaches them; every
        /// failure goes to App Center Crashes instead.
        /// </summary>
        public async void SMUpdateAddress(AddressObj addressUser)
        {
            try
            {
                ResponseBase<SMConceptosCodigosHomologosEntity> contactData = await ContactDataMethod();
                SMResponseUser usuario = await SMService.SMGetUserData(contactData.Data.CodigoExterno);
                if (App.CurrentProgram.RegistrarSalesManago && contactData != null)
                {
                    // Existing company, name, phone and state take priority over account values.
                    // externalId is parsed from the contact's string, and a non-numeric value
                    // throws into the catch. The street is composed as, for example, "Dirección:
                    // Calle 1 - Barrio: Centro"; the address id serves as the zip code, and the
                    // department goes as a separate argument.
                    await SMService.SMUpdateUserAddress(new SMContactUser()
                    {
                        email = App.CurrentAccount.Email,
                        company = usuario.contacts[0].company != null ? usuario.contacts[0].company : Constants.AppName,
                        externalId = int.Parse(usuario.contacts[0].externalId),
                        name = usuario.contacts[0].name != null ? usuario.contacts[0].name : App.CurrentAccount.NombresPersonaCuenta,
                        phone = usuario.contacts[0].phone != null ? usuario.contacts[0].phone : App.CurrentAccount.TelefonoCelular,
                        state = usuario.contacts[0].state != null ? usuario.contacts[0].state : Constants.CUSTOMER,
                        address = new SMAddress()
                        {
                            country = string.IsNullOrWhiteSpace(App.CurrentAccount.Pais) ? "Colombia" : App.CurrentAccount.Pais,
                            city = addressUser.Ciudad,
                            streetAddress = "Dirección: " + addressUser.Direccion + " - " + "Barrio: " + addressUser.Barrio,
                            zipCode = addressUser.IDDireccion.ToString(),
                        }
                    }, null, addressUser.Departamento);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one in the contact lookup, is only reported and the
                // address is not sent.
                Crashes.TrackError(ex);
            }
        }
    }

}
