// Stand-in for the app's backend: missions, activities and receipts: missions, activity resources and uploads, receipts.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    /// <summary>
    /// Registers mission, evidence, receipt, form, reference and survey handlers on the routes'
    /// shared store. Each account's state of an activity sits in cuentaActividades and reads as 54
    /// when no record exists; an evidence upload or a survey answer sets 59, and deleting the last
    /// evidence puts 54 back. SubirRecurso decodes the base64 file and picks a path by concept: 15
    /// goes to UploadEvidence, and 52 and 54 go to UploadBill. Both save the bytes through Keep and
    /// answer through Upload with code 0, or code 1 and a message when refused. New upload ids
    /// start no lower than 5001 and 7001.
    /// </summary>
    public static class MissionApi
    {
        const int MissionConcept = 15, BillConcept = 52, CodeConcept = 54;

        // Account states of an activity, as the app names them.
        static readonly Dictionary<int, string> ActivityStates = new Dictionary<int, string>
        {
            [54] = "Disponible", [55] = "En proceso", [56] = "No disponible", [57] = "Aceptada", [58] = "Rechazada", [59] = "En validación"
        };

        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // The program's missions with the account's state of each activity; -1 = any mission,
            // any state.
            routes.Add("v1/misiones/MisionLeer", call =>
            {
                var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                int idMision = (int?)call.Body["IDMision"] ?? -1, idEstado = (int?)call.Body["IDEstado"] ?? -1;
                var missions = store.Where("missions", "IDPrograma", (int)account["IDPrograma"])
                    .Where(m => (idMision == -1 || (int)m["IdMision"] == idMision) && (idEstado == -1 || (int)m["IdEstado"] == idEstado))
                    .Select(m => Mission(store, account, m, (bool?)call.Body["incluirActividades"] ?? false, (bool?)call.Body["incluirRecursos"] ?? false));
                return new { lstMisionesApp = missions.ToList(), lstErrores = new object[0] };
            });

            // The evidence the account uploaded to one activity; IDTipoRecurso -1 = every type
            // (uploads are kept as type 1, the member's own).
            routes.Add("v1/misiones/ActividadesRecursosLeer", call =>
            {
                var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                int type = (int?)call.Body["IDTipoRecurso"] ?? -1;
                return Evidence(store, (int)account["IDCuenta"], (int?)call.Body["IDMision"] ?? 0, (int?)call.Body["IDActividad"] ?? 0)
                    .Where(r => type == -1 || (int)r["IDTipoRecurso"] == type).ToList();
            });

            // A file for a mission activity (concept 15), a receipt (52) or a code (54).
            routes.Add("v1/recursos/SubirRecurso", call =>
            {
                var recurso = call.Body["Recurso"] as JObject ?? new JObject();
                var account = AccountApi.OwnAccount(store, call, (int?)recurso["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                var file = (string)call.Body["Archivo"];
                if (string.IsNullOrEmpty(file))
                {
                    return Upload(1, "No se recibió el archivo");
                }
                var bytes = Convert.FromBase64String(file);
                var extension = ((string)recurso["ExtensionArchivo"] ?? "").TrimStart('.').ToLowerInvariant();
                switch ((int?)recurso["IDConcepto"] ?? 0)
                {
                    case MissionConcept:
                        return UploadEvidence(store, account, recurso, extension, bytes);
                    case BillConcept:
                    case CodeConcept:
                        return UploadBill(store, account, recurso, extension, bytes);
                    default:
                        return Upload(1, "Concepto no válido");
                }
            });

            // Deletes one of the account's uploads, unless it was already approved.
            routes.Add("v1/recursos/EliminarRecurso", call =>
            {
                var id = call.QInt("idImagen");
                var resource = store.List("recursosActividad").OfType<JObject>()
                    .FirstOrDefault(r => (int)r["IDImagen"] == id && (int)r["IDCuenta"] == call.Session.IdCuenta);
                if (resource == null)
                {
                    return new { IDCodigo = 1, Mensaje = "No se encontró el recurso" };
                }
                if ((int)resource["IdEstadoCalificacion"] == 12)
                {
                    return new { IDCodigo = 2, Mensaje = "El recurso ya fue aprobado y no se puede eliminar" };
                }
                resource.Remove();
                int idMision = (int)resource["IDMision"], idActividad = (int)resource["IDActividad"];
                if (!Evidence(store, call.Session.IdCuenta, idMision, idActividad).Any())
                {
                    SetActivityState(store, call.Session.IdCuenta, idMision, idActividad, 54);
                }
                Backend.Log($"resource {id} of account {call.Session.IdCuenta} deleted");
                return new { IDCodigo = 0, Mensaje = "El recurso fue eliminado correctamente" };
            });

            routes.Add("v1/facturas/Facturas", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                return account == null ? null : store.Where("facturas", "IDCuenta", (int)account["IDCuenta"])
                    .OrderByDescending(f => (int)f["IDImagen"])
                    .Select(f => new { IDImagen = (int)f["IDImagen"], FechaRegistro = (string)f["FechaRegistro"], EstadoImagen = (string)f["EstadoImagen"], PuntosFactura = (double)f["PuntosFactura"] })
                    .ToList();
            });

            routes.Add("v1/facturas/DetalleFactura", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                var bill = account == null ? null : store.Where("facturas", "IDCuenta", (int)account["IDCuenta"]).FirstOrDefault(f => (int)f["IDImagen"] == call.QInt("idImagen"));
                if (bill == null)
                {
                    call.Status = 404;
                    return new { Message = "Factura no encontrada" };
                }
                return new
                {
                    URLImagen = (string)bill["URLImagen"],
                    FechaRegistro = (string)bill["FechaRegistro"],
                    DescripcionEstado = (string)bill["DescripcionEstado"],
                    PuntosFactura = (double)bill["PuntosFactura"],
                    CausalesEstado = bill["CausalesEstado"] ?? new JArray()
                };
            });

            // Parameters of a concept for the promoting company; none: no answer (the app takes its
            // default).
            routes.Add("v1/programas/ParametrosConceptos", call =>
            {
                var found = store.List("parametrosConceptos").OfType<JObject>()
                    .Where(p => (long)p["IDPersonaEmpresa"] == long.Parse(call.Q("idEmpresaPromotora") ?? "0") && (int)p["IDConcepto"] == call.QInt("idConcepto") && (int)p["IDCodigo"] == call.QInt("idCodigo"))
                    .ToList();
                return found.Count == 0 ? null : found;
            });

            // Anonymous too: the sign-up form (8) is read before any sign-in.
            routes.Add("v1/programas/Formulario", call =>
            {
                var form = store.List("formularios").OfType<JObject>().FirstOrDefault(f => (int)f["NumFormulario"] == call.QInt("idFormulario"));
                if (form == null)
                {
                    call.Status = 404;
                    return new { Message = "Formulario no encontrado" };
                }
                return form;
            }, anonymous: true);

            routes.Add("v1/referencias/ConceptosReferenciales", call =>
                store.List("referencias").OfType<JObject>()
                    .Where(r => (int)r["IDConcepto"] == call.QInt("idConcepto") && (int)r["IDTabla"] == call.QInt("idTabla") && (int)r["IDPrograma"] == call.QInt("idPrograma"))
                    .Select(r => new { Codigo = (string)r["Codigo"], Descripcion = (string)r["Descripcion"], SubCodigo = (string)r["SubCodigo"] })
                    .ToList());

            routes.Add("v1/programas/Establecimientos", call => new
            {
                Code = 0,
                Message = "",
                Data = store.Where("establecimientos", "IDPrograma", call.QInt("idPrograma"))
                    .Select(e => new { IDPersonaEstablecimiento = (int)e["IDPersonaEstablecimiento"], NombreCompleto = (string)e["NombreCompleto"] }).ToList()
            });

            routes.Add("v1/programas/Personas", call => new
            {
                Code = 0,
                Message = "",
                Data = store.Where("agricultores", "IDPrograma", call.QInt("idPrograma"))
                    .Select(p => new { IDPersona = (int)p["IDPersona"], NombreCompleto = (string)p["NombreCompleto"] }).ToList()
            });

            // A product code must exist in the account's program and not be used yet.
            routes.Add("v1/cuentas/VerificarCodigoExterno", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                var code = account == null ? null : store.Where("codigosExternos", "IDPrograma", (int)account["IDPrograma"])
                    .FirstOrDefault(c => string.Equals((string)c["Codigo"], call.Q("codigo")?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (code == null)
                {
                    return new { Code = 1, Message = "El código ingresado no existe", Data = 0 };
                }
                if (code["IDCuentaUso"] != null)
                {
                    return new { Code = 2, Message = "El código ingresado ya fue registrado", Data = 0 };
                }
                return new { Code = 0, Message = "", Data = (int)code["IDCodigo"] };
            });

            // The survey site (the web page the survey activity opens): its questions, and its
            // answers, which put the account's activity in validation.
            routes.Add("encuestas/Encuesta", call =>
            {
                var activity = Activity(store, call.QInt("mision"), call.QInt("actividad"));
                if (activity?["Encuesta"] == null)
                {
                    call.Status = 404;
                    return new { Message = "Encuesta no encontrada" };
                }
                return activity["Encuesta"];
            }, anonymous: true);

            routes.Add("encuestas/Responder", call =>
            {
                int idMision = (int?)call.Body["mision"] ?? 0, idActividad = (int?)call.Body["actividad"] ?? 0, idCuenta = (int?)call.Body["cuenta"] ?? 0;
                var questions = Activity(store, idMision, idActividad)?["Encuesta"]?["Preguntas"] as JArray;
                var answers = call.Body["respuestas"] as JObject;
                if (questions == null || store.Account(idCuenta) == null)
                {
                    call.Status = 404;
                    return new { Message = "Encuesta no encontrada" };
                }
                var missing = questions.FirstOrDefault(q => string.IsNullOrWhiteSpace((string)answers?[(string)q["Id"]]));
                if (missing != null)
                {
                    call.Status = 400;
                    return new { Message = "Responde la pregunta: " + missing["Texto"] };
                }
                store.List("respuestasEncuestas").Add(new JObject
                {
                    ["IDCuenta"] = idCuenta, ["IDMision"] = idMision, ["IDActividad"] = idActividad, ["Respuestas"] = answers, ["Fecha"] = DateTime.Now.ToString("s")
                });
                SetActivityState(store, idCuenta, idMision, idActividad, 59);
                Backend.Log($"survey {idMision}/{idActividad} answered by account {idCuenta}");
                return new { Message = "¡Gracias por responder la encuesta!" };
            }, anonymous: true);
        }

        static JObject Activity(Store store, int idMision, int idActividad) =>
            (store.Find("missions", "IdMision", idMision)?["LstActividades"] as JArray)?.OfType<JObject>().FirstOrDefault(a => (int)a["IdActividad"] == idActividad);

        /// <summary>The mission as the app reads it: activities with the account's state, resources and benefits as asked.</summary>
        static JObject Mission(Store store, JObject account, JObject mission, bool withActivities, bool withResources)
        {
            var answer = (JObject)mission.DeepClone();
            answer.Remove("IDPrograma");
            if (!withResources)
            {
                answer.Remove("LstMisionRecursos");
            }
            if (!withActivities)
            {
                answer.Remove("LstActividades");
                return answer;
            }
            foreach (var activity in (answer["LstActividades"] as JArray ?? new JArray()).OfType<JObject>())
            {
                activity.Remove("Encuesta");
                var state = ActivityState(store, (int)account["IDCuenta"], (int)mission["IdMision"], (int)activity["IdActividad"]);
                activity["IdMision"] = mission["IdMision"];
                activity["CuentaActividadIdEstado"] = state;
                activity["CuentaActividadEstado"] = ActivityStates[state];
                activity["LstBeneficios"] = mission["LstBeneficios"]?.DeepClone();
                if (!withResources)
                {
                    activity.Remove("lstActividadesRecursosInformativos");
                }
            }
            return answer;
        }

        /// <summary>The account's state of the activity: as recorded, else available.</summary>
        static int ActivityState(Store store, int idCuenta, int idMision, int idActividad) =>
            (int?)AccountActivity(store, idCuenta, idMision, idActividad)?["IdEstado"] ?? 54;

        static JObject AccountActivity(Store store, int idCuenta, int idMision, int idActividad) =>
            store.List("cuentaActividades").OfType<JObject>()
                .FirstOrDefault(a => (int)a["IDCuenta"] == idCuenta && (int)a["IDMision"] == idMision && (int)a["IDActividad"] == idActividad);

        static void SetActivityState(Store store, int idCuenta, int idMision, int idActividad, int state)
        {
            var record = AccountActivity(store, idCuenta, idMision, idActividad);
            if (record == null)
            {
                store.List("cuentaActividades").Add(record = new JObject { ["IDCuenta"] = idCuenta, ["IDMision"] = idMision, ["IDActividad"] = idActividad });
            }
            record["IdEstado"] = state;
        }

        static IEnumerable<JObject> Evidence(Store store, int idCuenta, int idMision, int idActividad) =>
            store.List("recursosActividad").OfType<JObject>()
                .Where(r => (int)r["IDCuenta"] == idCuenta && (int)r["IDMision"] == idMision && (int)r["IDActividad"] == idActividad);

        static object Upload(int code, string message, JObject stored = null) => new
        {
            IDImagen = (int?)stored?["IDImagen"] ?? 0,
            IDCuenta = (int?)stored?["IDCuenta"] ?? 0,
            URLImagen = (string)stored?["URLImagen"],
            EstadoImagen = (string)stored?["EstadoImagen"] ?? (string)stored?["EstadoCalificacion"],
            PuntosFactura = 0,
            Error = new { IDCodigo = code, Mensaje = message }
        };

        /// <summary>
        /// Evidence of an activity the account may still take part in, up to the activity's number
        /// of uploads; it waits for validation, and so does the activity.
        /// </summary>
        static object UploadEvidence(Store store, JObject account, JObject recurso, string extension, byte[] bytes)
        {
            int idCuenta = (int)account["IDCuenta"], idMision = (int?)recurso["IDMision"] ?? 0, idActividad = (int?)recurso["IDActividad"] ?? 0;
            var activity = Activity(store, idMision, idActividad);
            if (activity == null || (int)store.Find("missions", "IdMision", idMision)["IDPrograma"] != (int)account["IDPrograma"])
            {
                return Upload(1, "La actividad no existe");
            }
            var state = ActivityState(store, idCuenta, idMision, idActividad);
            if (state == 56 || state == 57)
            {
                return Upload(1, "La actividad no está disponible");
            }
            if (Evidence(store, idCuenta, idMision, idActividad).Count() >= (int)activity["NoMaxEventosPermitidos"])
            {
                return Upload(1, "Ya subiste el límite de archivos permitidos para esta actividad");
            }
            var id = Math.Max(store.NextId("recursosActividad", "IDImagen"), 5001);
            var link = Keep(store, $"recursos/{id}.{extension}", bytes);
            var stored = new JObject
            {
                ["IDImagen"] = id,
                ["IDRecursoRow"] = id,
                ["IDRecurso"] = id,
                ["IDCuenta"] = idCuenta,
                ["IDMision"] = idMision,
                ["IDActividad"] = idActividad,
                ["IDTipoRecurso"] = 1,
                ["IDTipoMedio"] = MediaType(extension),
                ["IdConcepto"] = MissionConcept,
                ["Descripcion"] = (string)recurso["Descripcion"],
                ["URLImagen"] = link,
                ["RutaRecurso"] = link,
                ["IdEstadoCalificacion"] = 0,
                ["EstadoCalificacion"] = "Pendiente de calificación",
                ["CuentaActividadEstado"] = ActivityStates[59],
                ["JsonData"] = "{\"Type\":\"\",\"Results\":[]}",
                ["Latitud"] = recurso["Latitud"],
                ["Longitud"] = recurso["Longitud"]
            };
            store.List("recursosActividad").Add(stored);
            SetActivityState(store, idCuenta, idMision, idActividad, 59);
            Backend.Log($"evidence {id} ({extension}, {bytes.Length} bytes) for activity {idMision}/{idActividad} of account {idCuenta}");
            return Upload(0, "Tu archivo fue cargado y será validado", stored);
        }

        /// <summary>Keeps the uploaded file at the path; its link, under the server's address.</summary>
        static string Keep(Store store, string path, byte[] bytes)
        {
            store.Files[path] = bytes;
            return store.BaseUrl + path;
        }

        static int MediaType(string extension)
        {
            switch (extension)
            {
                case "mp4":
                case "mov":
                case "3gp":
                    return 2;
                case "wav":
                case "mp3":
                case "m4a":
                case "aac":
                    return 3;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// A receipt (its number unused in the program) or a product code, with what the form
        /// asked; it waits for validation. Proration above 10 is refused as the app refuses it.
        /// </summary>
        static object UploadBill(Store store, JObject account, JObject recurso, string extension, byte[] bytes)
        {
            var concept = (int)recurso["IDConcepto"];
            var data = recurso["DataAuxiliar"] as JObject ?? new JObject();
            if (((int?)recurso["CantidadProrrateo"] ?? 0) > 10)
            {
                return Upload(1, "La cantidad de prorrateo no puede ser mayor a 10");
            }
            var number = ((string)data["NumeroFactura"] ?? "").Trim();
            if (concept == BillConcept && number.Length > 0 && store.List("facturas").OfType<JObject>()
                .Any(f => string.Equals((string)f["DataAuxiliar"]?["NumeroFactura"], number, StringComparison.OrdinalIgnoreCase) && (int?)f["IDPrograma"] == (int)account["IDPrograma"]))
            {
                return Upload(1, "La factura " + number + " ya fue registrada");
            }
            JObject code = null;
            if (concept == CodeConcept)
            {
                code = store.Where("codigosExternos", "IDPrograma", (int)account["IDPrograma"])
                    .FirstOrDefault(c => string.Equals((string)c["Codigo"], ((string)data["Codigo"])?.Trim(), StringComparison.OrdinalIgnoreCase) && c["IDCuentaUso"] == null);
                if (code == null)
                {
                    return Upload(1, "El código ingresado no existe o ya fue registrado");
                }
                code["IDCuentaUso"] = account["IDCuenta"];
            }
            var id = Math.Max(store.NextId("facturas", "IDImagen"), 7001);
            var bill = new JObject
            {
                ["IDImagen"] = id,
                ["IDCuenta"] = account["IDCuenta"],
                ["IDPrograma"] = account["IDPrograma"],
                ["IDConcepto"] = concept,
                ["FechaRegistro"] = DateTime.Now.ToString("dd/MM/yyyy"),
                ["EstadoImagen"] = "En validación",
                ["DescripcionEstado"] = concept == BillConcept ? "Tu factura está en revisión" : "Tu código está en revisión",
                ["PuntosFactura"] = 0,
                ["CausalesEstado"] = new JArray(),
                ["URLImagen"] = Keep(store, $"facturas/{id}.{extension}", bytes),
                ["CantidadProrrateo"] = recurso["CantidadProrrateo"],
                ["DataAuxiliar"] = data
            };
            store.List("facturas").Add(bill);
            Backend.Log($"{(concept == BillConcept ? "receipt" : "code")} {id} ({extension}, {bytes.Length} bytes) of account {account["IDCuenta"]}");
            return Upload(0, concept == BillConcept ? "Tu factura fue cargada y será validada" : "Tu código fue registrado y será validado", bill);
        }
    }
}
