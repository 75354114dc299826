// Stand-in for the app's backend: profile, addresses and contacts: personal data, forms and reference lists, addresses, contacts.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public static class ProfileApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // The signed-in member's personal data (from the token).
            routes.Add("v1/usuarios/InfoUsuario", call =>
            {
                var person = store.Person(call.Session.IdPersona);
                return new
                {
                    Code = 0,
                    Message = "",
                    Data = new
                    {
                        IDPersona = (int)person["IDPersona"],
                        IDCuenta = (int)person["IDCuenta"],
                        Nombres = (string)person["Nombres"],
                        Apellidos = (string)person["Apellidos"],
                        Email = (string)person["Email"],
                        IDTipoIdentificacion = (int?)person["IdTipoIdentificacion"] ?? 0,
                        NumeroIdentificacion = (string)person["NumeroIdentificacion"],
                        IDPrograma = (int)person["IDPrograma"],
                        IDOcupacion = (int?)person["IDOcupacion"] ?? 0,
                        IDEstadoCivil = (int?)person["IDEstadoCivil"] ?? 0,
                        IDPaisExpedicionIdentificacion = (int?)person["IDPaisExpedicionIdentificacion"] ?? 0,
                        IDGenero = (int?)person["IDGenero"] ?? 0,
                        FechaNacimiento = (DateTime?)person["FechaNacimiento"] ?? DateTime.MinValue,
                        PersonaDataAdicional = new { DataAdicional = person["DataAdicional"] ?? new JArray() }
                    }
                };
            });

            // Saves the member's personal data; an e-mail or document another member of the
            // program holds is refused. Success clears the member's pending data update.
            routes.Add("v1/usuarios/ActualizarInfoUsuario", call =>
            {
                var body = call.Body;
                var person = store.Person(call.Session.IdPersona);
                if ((int?)body["IDPersona"] != call.Session.IdPersona)
                {
                    call.Status = 403;
                    return null;
                }
                string email = ((string)body["Email"])?.Trim(), document = ((string)body["NumeroIdentificacion"])?.Trim();
                var others = store.Where("people", "IDPrograma", call.Session.IdPrograma).Where(p => p != person).ToList();
                var errors = new JArray();
                if (string.IsNullOrEmpty(email) || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                {
                    errors.Add(Error(1, "El correo electrónico no es válido"));
                }
                else if (others.Any(p => string.Equals((string)p["Email"], email, StringComparison.OrdinalIgnoreCase)))
                {
                    errors.Add(Error(2, "El correo electrónico ya está registrado en el programa"));
                }
                if (others.Any(p => (string)p["NumeroIdentificacion"] == document && (int?)p["IdTipoIdentificacion"] == (int?)body["IDTipoIdentificacion"]))
                {
                    errors.Add(Error(3, "El número de identificación ya está registrado en el programa"));
                }
                if (errors.Count > 0)
                {
                    return new { Errores = errors, IDError = 1, Error = "" };
                }
                person["Nombres"] = body["Nombres"];
                person["Apellidos"] = body["Apellidos"];
                person["Email"] = email;
                person["IdTipoIdentificacion"] = body["IDTipoIdentificacion"];
                person["NumeroIdentificacion"] = document;
                person["Indicativo"] = body["Indicativo"];
                person["TelefonoMovil"] = body["TelefonoMovil"];
                foreach (var field in new[] { "IDOcupacion", "IDEstadoCivil", "IDPaisExpedicionIdentificacion", "IDGenero", "FechaNacimiento" })
                {
                    person[field] = body[field];
                }
                person["DataAdicional"] = body["PersonaDataAdicional"]?["DataAdicional"] ?? new JArray();
                (person["Flags"] as JObject)?.Remove("IDActualizarDatos");
                (person["Flags"] as JObject)?.Remove("RequiereActualizarInfoPersona");
                Backend.Log($"personal data of {person["UserName"]} updated");
                return new { Errores = new JArray(), IDError = 0, Error = "Tus datos se actualizaron correctamente" };
            });

            routes.Add("v1/referencias/TiposIdentificacion", call => store.List("tiposIdentificacion"), anonymous: true);
            routes.Add("v1/referencias/IndicativosPais", call => store.List("indicativosPais"), anonymous: true);
            routes.Add("v1/referencias/TiposDireccion", call => store.List("tiposDireccion"));
            routes.Add("v1/referencias/DepartamentosDireccion", call => Departments(store, call.QInt("idPais")));
            routes.Add("v1/referencias/Departamentos", call => Departments(store, call.QInt("idPais")), anonymous: true);
            // Cities of a department; idPais 0 leaves the country to the department.
            routes.Add("v1/referencias/Ciudades", call =>
                store.List("ciudades").OfType<JObject>()
                    .Where(c => (string)c["Departamento"] == call.Q("idDepartamento") && (call.QInt("idPais") == 0 || Departments(store, call.QInt("idPais")).Any(d => (string)d["Codigo"] == (string)c["Departamento"])))
                    .Select(c => new { Codigo = (string)c["Codigo"], Descripcion = (string)c["Descripcion"] }).ToList(), anonymous: true);

            // The old address editor's reference lists: every city, address type and phone type.
            routes.Add("v1/referencias/CiudadesGeneral", call => General(store, "ciudades"));
            routes.Add("v1/referencias/TiposDireccionGeneral", call => General(store, "tiposDireccion"));
            routes.Add("v1/referencias/TiposTelefonoGeneral", call => General(store, "tiposTelefono"));

            // Delivery addresses of the session's account.
            routes.Add("v1/direcciones/DireccionesCuenta", call => AccountApi.OwnAccount(store, call, call.QInt("idCuenta")) == null ? null : store.Where("direcciones", "IDCuenta", call.Session.IdCuenta).ToList());

            routes.Add("v1/direcciones/CrearDireccion", call => SaveAddress(store, call, new JObject
            {
                ["IDDireccion"] = store.NextId("direcciones", "IDDireccion"),
                ["IDCuenta"] = call.Session.IdCuenta,
                ["IDPersona"] = call.Session.IdPersona
            }));

            routes.Add("v1/direcciones/ActualizarDireccion", call => SaveAddress(store, call, OwnAddress(store, call)));

            routes.Add("v1/direcciones/EliminarDireccion", call =>
            {
                var address = OwnAddress(store, call);
                if (address == null)
                {
                    return new { IDCodigo = 1, Mensaje = "La dirección no existe" };
                }
                address.Remove();
                return new { IDCodigo = 0, Mensaje = "Dirección eliminada" };
            });

            // The person's addresses as the old personal-data menu reads them.
            routes.Add("v1/direcciones/DireccionesPersona", call => new
            {
                IDpersona = call.Session.IdPersona,
                lstDirecciones = store.Where("direcciones", "IDPersona", call.Session.IdPersona).Select(a => new
                {
                    IDPersona = (int)a["IDPersona"],
                    IDDireccion = (int)a["IDDireccion"],
                    IDTipoDireccion = (int)a["IDTipoDireccion"],
                    TipoDireccion1Desc = (string)store.Find("tiposDireccion", "Codigo", a["IDTipoDireccion"].ToString())?["Descripcion"],
                    Direccion = (string)a["Direccion"],
                    Barrio = (string)a["Barrio"],
                    IDCiudad = (int)a["IDCiudad"],
                    CiudadDesc = (string)a["Ciudad"],
                    Principal = (bool?)a["Principal"] ?? false
                }).ToList(),
                lstErrores = new object[0]
            });

            // Contacts (e-mail and mobile) of the session's account: as records, and as the
            // rows the list shows.
            routes.Add("v1/contactos/ListarContactos", call => AccountApi.OwnAccount(store, call, call.QInt("idCuenta")) == null ? null : new
            {
                Code = 0,
                Message = "",
                Data = store.Where("contactos", "IDCuenta", call.Session.IdCuenta).Select(c => new
                {
                    IDContacto = c["IDContacto"].ToString(),
                    IDCuenta = (int)c["IDCuenta"],
                    Correo = (string)c["Correo"],
                    Indicativo = (string)c["Indicativo"],
                    Celular = (string)c["Celular"],
                    Activo = (bool)c["Activo"],
                    Principal = (bool)c["Principal"]
                }).ToList()
            });

            routes.Add("v1/contactos/ContactosCuenta", call => AccountApi.OwnAccount(store, call, call.QInt("idCuenta")) == null ? null :
                store.Where("contactos", "IDCuenta", call.Session.IdCuenta).Select(c => new
                {
                    IDContacto = (int)c["IDContacto"],
                    IDCuenta = (int)c["IDCuenta"],
                    Correo = (string)c["Correo"],
                    CodigoArea = (string)c["Indicativo"],
                    Telefono1 = (string)c["Celular"],
                    IDDato = c["IDContacto"].ToString(),
                    Activo = (bool)c["Activo"],
                    Principal = (bool)c["Principal"]
                }).ToList());

            routes.Add("v1/contactos/AgregarContacto", call => SaveContact(store, call, new JObject
            {
                ["IDContacto"] = store.NextId("contactos", "IDContacto"),
                ["IDCuenta"] = call.Session.IdCuenta
            }));

            routes.Add("v1/contactos/ActualizarContacto", call => SaveContact(store, call,
                store.Where("contactos", "IDCuenta", call.Session.IdCuenta).FirstOrDefault(c => c["IDContacto"].ToString() == (string)call.Body["IDContacto"])));
        }

        static JObject Error(int code, string message) => new JObject { ["IDCodigo"] = code, ["Mensaje"] = message };

        static object General(Store store, string list) =>
            store.List(list).OfType<JObject>().Select(r => new { IDCodigo = r["Codigo"].Value<int>(), Descripcion1 = (string)r["Descripcion"] }).ToList();

        static JObject[] Departments(Store store, int idPais) =>
            store.Where("departamentos", "IdPais", idPais).Select(d => new JObject { ["Codigo"] = d["Codigo"], ["Descripcion"] = d["Descripcion"] }).ToArray();

        static JObject OwnAddress(Store store, Call call) =>
            store.Where("direcciones", "IDCuenta", call.Session.IdCuenta).FirstOrDefault(a => (int)a["IDDireccion"] == ((int?)call.Body["IDDireccion"] ?? 0));

        /// <summary>Stores a new or changed address: its type and city must exist, the address be given.</summary>
        static object SaveAddress(Store store, Call call, JObject address)
        {
            var body = call.Body;
            var city = store.Find("ciudades", "Codigo", ((int?)body["IDCiudad"] ?? 0).ToString());
            var type = store.Find("tiposDireccion", "Codigo", ((int?)body["IDTipoDireccion"] ?? 0).ToString());
            if (address == null || (int?)body["IDCuenta"] != call.Session.IdCuenta)
            {
                return new { IDCodigo = 1, Mensaje = "La dirección no existe" };
            }
            if (city == null || type == null || string.IsNullOrWhiteSpace((string)body["Direccion"]))
            {
                return new { IDCodigo = 2, Mensaje = "La ciudad, el tipo y la dirección son obligatorios" };
            }
            var principal = (bool?)body["Principal"] ?? false;
            if (principal)
            {
                foreach (var other in store.Where("direcciones", "IDCuenta", call.Session.IdCuenta))
                {
                    other["Principal"] = false;
                }
            }
            address["IDTipoDireccion"] = type["Codigo"].Value<int>();
            address["CodTipoDireccion"] = type["SubCodigo"];
            address["Direccion"] = ((string)body["Direccion"]).Trim();
            address["Barrio"] = body["Barrio"];
            address["DataAdicional"] = body["DataAdicional"];
            address["IDCiudad"] = city["Codigo"].Value<int>();
            address["Ciudad"] = city["Descripcion"];
            address["Departamento"] = city["Departamento"];
            address["Principal"] = principal;
            if (address.Parent == null)
            {
                store.List("direcciones").Add(address);
            }
            return new { IDCodigo = 0, Mensaje = "Dirección guardada" };
        }

        /// <summary>Stores a new or changed contact: a valid e-mail and a 7-10 digit mobile, not the same as another of the account.</summary>
        static object SaveContact(Store store, Call call, JObject contact)
        {
            var body = call.Body;
            string email = ((string)body["Correo"])?.Trim(), phone = ((string)body["Celular"])?.Trim();
            if (contact == null || (int?)body["IDCuenta"] != call.Session.IdCuenta)
            {
                return new { Code = 1, Message = "El contacto no existe" };
            }
            if (email == null || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                return new { Code = 2, Message = "El correo electrónico no es válido" };
            }
            if (phone == null || !Regex.IsMatch(phone, @"^[0-9]{7,10}$"))
            {
                return new { Code = 3, Message = "El número celular no es válido" };
            }
            var mine = store.Where("contactos", "IDCuenta", call.Session.IdCuenta).ToList();
            if (mine.Any(c => c != contact && string.Equals((string)c["Correo"], email, StringComparison.OrdinalIgnoreCase) && (string)c["Celular"] == phone))
            {
                return new { Code = 4, Message = "Ya tienes un contacto con este correo y celular" };
            }
            var principal = (bool?)body["Principal"] ?? false;
            if (principal)
            {
                mine.ForEach(c => c["Principal"] = false);
            }
            contact["Correo"] = email;
            contact["Indicativo"] = body["Indicativo"];
            contact["Celular"] = phone;
            contact["Activo"] = (bool?)body["Activo"] ?? true;
            contact["Principal"] = principal;
            if (contact.Parent == null)
            {
                store.List("contactos").Add(contact);
            }
            return new { Code = 0, Message = "Contacto guardado" };
        }
    }
}
