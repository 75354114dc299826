/*
 * Drives the missions flows as the seed's member: the list with its status counts, filters and
 * sorting; a push that opens a mission; the detail and its activities; a survey answered through
 * the server's survey endpoints; and photo, video and audio evidence, uploaded and deleted. Each
 * test starts one AppSession, optionally changing the store first through Start's arrange, and
 * reaches pages through OpenMissions, OpenMission, OpenActivity and Entry, which wait for each
 * page before the next step. Media come from files that WriteFile puts in a per-test temp folder.
 * NORLETRO_PHOTO and NORLETRO_AUDIO name those files and NORLETRO_POSITION gives the fix, and
 * Dispose clears all three and deletes the folder. Store reads are done under Store.Gate, the lock
 * the store's own Reset takes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using NorleTro.Platform;
using Xunit;

namespace NorleTro.Tests
{
    // Missions, their activities (survey, photo or video, audio) and the evidence.
    public class MissionsTests : IDisposable
    {
        // Icon-font glyphs of the activity's camera and microphone buttons, the success popup's
        // close and the photo detail's delete.
        const string Camera = "\uE97E", Microphone = "\uE998", CloseSuccess = "\uE82A", DeletePhoto = "\uE938";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own media folder. The
        /// constructor creates it and Dispose deletes it with its contents.
        /// </summary>
        readonly string files = Path.Combine(Path.GetTempPath(), "norletro-missions-" + Guid.NewGuid().ToString("N"));
        AppSession app;

        public MissionsTests()
        {
            Directory.CreateDirectory(files);
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", "4.7364,-74.0871");
        }

        public void Dispose()
        {
            // The app is stopped first. Then the three variables the tests may set are cleared, so
            // no file path or position carries over to the next test.
            app?.Dispose();
            foreach (var name in new[] { "NORLETRO_POSITION", "NORLETRO_PHOTO", "NORLETRO_AUDIO" })
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            Directory.Delete(files, true);
        }

        [Fact]
        public void MissionsListCountsEachStatusFiltersAndSortsByStartDate()
        {
            var screen = OpenMissions();

            // Lines trims each screen line and joins them with " / ", so a label and the value on
            // the next line can be checked as one string: "Total puntos", then "25,000".
            Assert.Contains("Total puntos / 25,000", Lines(screen));
            // The first four tappables on the screen are the status filters with their counts: 4
            // in all, 2 active, 1 inactive and 1 closed.
            Assert.Equal(new[] { "4 Todas", "2 Activo", "1 Inactivo", "1 Cerrado" }, Taps(screen, 4));
            // By default the list is ordered by start date, newest first.
            Assert.Equal(new[] { "Temporada de verano", "Exhibición Polar en tu tienda", "Embajador Polar", "Mundial Polar" }, Missions(screen));

            screen = app.Screen.Do("tap Cerrado");
            Assert.Equal(new[] { "Mundial Polar" }, Missions(screen));
            // A closed mission's row shows its state and the date it could be done until.
            Assert.Contains("CERRADO | Tienes hasta | 31/07/2026", screen);

            screen = app.Screen.Do("tap Activo");
            Assert.Equal(new[] { "Exhibición Polar en tu tienda", "Embajador Polar" }, Missions(screen));

            screen = app.Screen.Do("tap Todas");
            // The sort is chosen on the full list. Todas is tapped again after the filtered check,
            // so the switch back to Más reciente is also made on all four.
            screen = app.Screen.Do("tap Menos reciente");
            Assert.Equal(new[] { "Mundial Polar", "Embajador Polar", "Exhibición Polar en tu tienda", "Temporada de verano" }, Missions(screen));
            // A filter keeps the chosen order.
            screen = app.Screen.Do("tap Activo");
            Assert.Equal(new[] { "Embajador Polar", "Exhibición Polar en tu tienda" }, Missions(screen));
            app.Screen.Do("tap Todas");

            screen = app.Screen.Do("tap Más reciente");
            Assert.Equal("Temporada de verano", Missions(screen).First());
        }

        [Fact]
        public void PushNamingAMissionOpensIt()
        {
            Start();
            app.Screen.WaitIdle();
            // The push names the mission by FirstValue "2" and opens its detail. Going back then
            // reaches the missions page, so the detail was opened on top of the list.
            var screen = app.Screen.Do("push {\"Redirection\":\"Misiones\",\"FirstValue\":\"2\"}");
            screen = app.Screen.WaitFor("== MissionDetailPage");
            Assert.Contains("Embajador Polar", screen);
            screen = app.Screen.Do("back");
            Assert.Contains("== MissionsPage: Misiones ==", screen);
        }

        [Fact]
        public void MissionDetailOpensItsActivitiesButNotTheUnavailableOne()
        {
            OpenMission("Embajador Polar");
            // Screen.Text reads the current screen without acting on it.
            var screen = app.Screen.Text;
            Assert.Contains("1. Aceptada | Foto con el producto", screen);
            Assert.Contains("3. No disponible | Encuesta de cierre", screen);

            // The third activity stays unavailable until the earlier ones are done, so picking it
            // shows a message instead of the activity; Aceptar closes that message.
            screen = app.Screen.Do("pick ListViewEstado 3");
            Assert.Contains("Debes completar las actividades anteriores para poder continuar.", screen);
            app.Screen.Do("tap Aceptar");

            screen = app.Screen.Do("pick ListViewEstado 1");
            Assert.Contains("== MissionActivityPage: Actividad ==", screen);
            Assert.Contains("Tómate una foto con tu producto Polar favorito.", screen);
            Assert.Contains("1. Aprobado", screen);
        }

        [Fact]
        public void SurveyOpensItsTemplateForTheMemberAndTheAnswersAreRecorded()
        {
            OpenMission("Exhibición Polar en tu tienda");
            var screen = app.Screen.Do("pick ListViewEstado 1");

            // The survey is shown in a web view, and its address is taken from the "[web URL]"
            // line of the screen.
            var url = Regex.Match(screen, @"\[web (\S+)\]").Groups[1].Value;
            // The link names mission 1, activity 11 and account 1001, and carries the member's
            // name with its space escaped as %20.
            Assert.Equal($"{app.Url}encuestas/Encuesta?mision=1&actividad=11&cuenta=1001&nombre=Ana%20Perez", url);

            // The survey page sends what the member answered to the survey site.
            var query = Uri.UnescapeDataString(new Uri(url).Query.TrimStart('?')).Split('&').ToDictionary(p => p.Split('=')[0], p => p.Split('=')[1]);
            // This is the server's base URL, which AppSession set when it first started the
            // server.
            var site = Environment.GetEnvironmentVariable("NORLETRO_API_URL");
            using (var http = new HttpClient())
            {
                // The template for mission 1, activity 11 has two questions. Its address is built
                // from the base URL rather than from the link, so the member's name is not sent.
                var questions = JObject.Parse(http.GetStringAsync(site + "encuestas/Encuesta?mision=1&actividad=11").Result);
                Assert.Equal(2, ((JArray)questions["Preguntas"]).Count);
                var body = new JObject
                {
                    ["mision"] = int.Parse(query["mision"]),
                    ["actividad"] = int.Parse(query["actividad"]),
                    ["cuenta"] = int.Parse(query["cuenta"]),
                    ["respuestas"] = new JObject { ["neveras"] = "2", ["producto"] = "Polar Light" }
                };
                // The answer is posted as JSON, and only the success status of the reply is
                // checked; the store is checked below for what was recorded.
                var answer = http.PostAsync(site + "encuestas/Responder", new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
                Assert.True(answer.IsSuccessStatusCode);
            }

            lock (app.Store.Gate)
            {
                // Single holds because the store was reset when the session started, so this
                // answer is the only one recorded.
                var recorded = app.Store.List("respuestasEncuestas").Single();
                Assert.Equal(1001, (int)recorded["IDCuenta"]);
                Assert.Equal("Polar Light", (string)recorded["Respuestas"]["producto"]);
            }
            // Back on the missions list, which reloads, the mission shows the survey waiting for validation.
            app.Screen.Do("back");
            app.Screen.Do("back");
            // Two backs leave the activity and the mission detail. The list reloads on return, and
            // WaitIdle lets it finish before the mission is opened again.
            app.Screen.WaitIdle();
            OpenMissionFromList("Exhibición Polar en tu tienda");
            Assert.Contains("1. En validación | Encuesta de tu tienda", app.Screen.Text);
        }

        [Fact]
        public void PhotoIsUploadedWithItsDescriptionAndPositionAndListedInTheActivity()
        {
            // WriteFile fills 2048 bytes with the counting pattern 0, 1, …, 255, repeated, and the
            // download at the end is compared with these bytes.
            var picture = WriteFile("nevera.jpg", 2048);
            // NORLETRO_PHOTO names the file the app receives as the photo taken.
            Environment.SetEnvironmentVariable("NORLETRO_PHOTO", picture);
            OpenActivity("Exhibición Polar en tu tienda", 2);

            var screen = app.Screen.Do("tap " + Camera);
            Assert.Contains("== TakePhotoPage: Confirmar foto ==", screen);
            // "type" followed by a field's placeholder and then text fills that field. A
            // description of one letter is refused with the message below, and Aceptar closes it.
            app.Screen.Do("type Escribe una descripción a");
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("La descripción es obligatoria", screen);
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type Escribe una descripción Nevera llena de Polar");
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("Agregaste un nuevo / recurso a la actividad");
            screen = app.Screen.Do("tap " + CloseSuccess);
            Assert.Contains("== MissionActivityPage", screen);
            Assert.Contains("[list 1]", screen);
            Assert.DoesNotContain("Aún no tienes archivos cargados", screen);

            string link;
            lock (app.Store.Gate)
            {
                // The uploaded record for activity 12 has the typed description, media type 1
                // (audio gets 3 below) and the latitude of the set position. The account's
                // activity 12 now has IdEstado 59.
                var photo = app.Store.List("recursosActividad").OfType<JObject>().Single(r => (int)r["IDActividad"] == 12);
                Assert.Equal("Nevera llena de Polar", (string)photo["Descripcion"]);
                Assert.Equal(1, (int)photo["IDTipoMedio"]);
                Assert.Equal(4.7364, (double)photo["Latitud"]);
                Assert.Equal(59, (int)app.Store.List("cuentaActividades").OfType<JObject>().Single(a => (int)a["IDActividad"] == 12)["IdEstado"]);
                link = (string)photo["URLImagen"];
            }
            // The server keeps the photo and serves it under its own address.
            Assert.StartsWith(app.Url + "recursos/", link);
            using var http = new HttpClient();
            Assert.Equal(File.ReadAllBytes(picture), http.GetByteArrayAsync(link).Result);
        }

        [Fact]
        public void WithoutAPhotoTheUploadIsCancelled()
        {
            // NORLETRO_PHOTO is not set in this test, so the camera gives the app no file, and it
            // reports the upload as cancelled without recording anything.
            OpenActivity("Exhibición Polar en tu tienda", 2);

            var screen = app.Screen.Do("tap " + Camera);
            Assert.Contains("Has cancelado subir tus fotos!", app.Screen.WaitFor("Has cancelado"));
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("== MissionActivityPage", screen);
            lock (app.Store.Gate)
            {
                Assert.DoesNotContain(app.Store.List("recursosActividad").OfType<JObject>(), r => (int)r["IDActividad"] == 12);
            }
        }

        [Fact]
        public void NoMorePhotosThanTheActivityAllows()
        {
            // Before the app starts, three photos (ids 6001 to 6003) for account 1001 on activity
            // 12 are added, which reaches the activity's photo limit. The camera then refuses at
            // once and never opens TakePhotoPage.
            Start(store =>
            {
                for (int i = 0; i < 3; i++)
                {
                    store.List("recursosActividad").Add(new JObject
                    {
                        ["IDImagen"] = 6001 + i, ["IDCuenta"] = 1001, ["IDMision"] = 1, ["IDActividad"] = 12, ["IDTipoRecurso"] = 1, ["IDTipoMedio"] = 1,
                        ["Descripcion"] = "Foto " + (i + 1), ["IdEstadoCalificacion"] = 0, ["JsonData"] = "{\"Type\":\"\",\"Results\":[]}"
                    });
                }
            });
            OpenActivity("Exhibición Polar en tu tienda", 2);

            var screen = app.Screen.Do("tap " + Camera);
            Assert.Contains("Ya subiste el límite de fotos permitidas para participar", screen);
            Assert.DoesNotContain("TakePhotoPage", screen);
        }

        [Fact]
        public void AudioIsRecordedWithARunningClockAndUploaded()
        {
            OpenActivity("Exhibición Polar en tu tienda", 3);
            var screen = app.Screen.Do("tap " + Microphone);
            Assert.Contains("== RecordAudio: Mensaje de voz ==", screen);

            // Nothing recorded yet, with a description.
            app.Screen.Do("type Escribe una descripción Saludo para Polar");
            // At this point no recording exists, since Grabar has not been tapped, so the app asks
            // for one even though a description was typed.
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("Debes grabar el audio", screen);
            app.Screen.Do("tap Aceptar");

            // The recording file is named only now, before the first tap on Grabar, and holds 4000
            // bytes.
            Environment.SetEnvironmentVariable("NORLETRO_AUDIO", WriteFile("saludo.wav", 4000));
            app.Screen.Do("tap Grabar");
            // The first tap on Grabar starts recording, and the clock must reach 00:02 within five
            // seconds. The second tap stops it, resets the clock to 00:00 and offers Reproducir.
            app.Screen.WaitFor("00:02", TimeSpan.FromSeconds(5));
            screen = app.Screen.Do("tap Grabar");
            Assert.Contains("00:00", screen);
            Assert.Contains("[tap Reproducir]", screen);

            // A description of blanks is refused like an empty one.
            app.Screen.Do("type Escribe una descripción  ");
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("La descripción es obligatoria", screen);
            app.Screen.Do("tap Aceptar");

            // A failed upload shows its error alone, and the form is usable again.
            var token = Helpers.Settings.jwtToken;
            // With an unknown bearer token, the server's SessionOf finds no session, so the upload
            // fails with Unauthorized. Closing that alert must bring back the form without the
            // loading popup. The real token is restored afterwards.
            Helpers.Settings.jwtToken = "Bearer vencido";
            app.Screen.Do("type Escribe una descripción Saludo para Polar");
            Assert.Contains("Unauthorized", app.Screen.Do("tap Aceptar"));
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("== RecordAudio: Mensaje de voz ==", screen);
            Assert.DoesNotContain("PopUp_Loading", screen);
            Helpers.Settings.jwtToken = token;

            // Without a position fix the upload goes with 0,0.
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", null);
            // The description is still in the field from the failed try, so this Aceptar sends the
            // upload again, now without a position.
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("Agregaste un nuevo / recurso a la actividad");
            screen = app.Screen.Do("tap " + CloseSuccess);
            Assert.Contains("Mensaje de voz", screen);
            Assert.Contains("[list 1]", screen);

            lock (app.Store.Gate)
            {
                var audio = app.Store.List("recursosActividad").OfType<JObject>().Single(r => (int)r["IDActividad"] == 13);
                Assert.Equal(3, (int)audio["IDTipoMedio"]);
                // Files is keyed by the path under BaseUrl, so the link is cut after the length of
                // app.Url. The bytes stored there must be the 4000 bytes of the recording.
                Assert.Equal(4000, app.Store.Files[((string)audio["URLImagen"]).Substring(app.Url.Length)].Length);
                Assert.Equal("Saludo para Polar", (string)audio["Descripcion"]);
                Assert.Equal(0, (double)audio["Latitud"]);
            }
        }

        [Fact]
        public void EvidenceIsDeletedOnlyAfterConfirmationAndNotOnceApproved()
        {
            // One photo of account 1001 on activity 12, still pending grading
            // (IdEstadoCalificacion 0), is added before the app starts, so the member may delete
            // it.
            Start(store => store.List("recursosActividad").Add(new JObject
            {
                ["IDImagen"] = 6001, ["IDCuenta"] = 1001, ["IDMision"] = 1, ["IDActividad"] = 12, ["IDTipoRecurso"] = 1, ["IDTipoMedio"] = 1,
                ["Descripcion"] = "Nevera de la entrada", ["IdEstadoCalificacion"] = 0, ["EstadoCalificacion"] = "Pendiente de calificación",
                ["JsonData"] = "{\"Type\":\"\",\"Results\":[]}"
            }));
            OpenActivity("Exhibición Polar en tu tienda", 2);

            // "pick 1 1" opens the first row of the first list, which is the activity's evidence.
            var screen = app.Screen.Do("pick 1 1");
            Assert.Contains("== PhotoDetailPage: Detalle de foto ==", screen);
            Assert.Contains("Nevera de la entrada", screen);
            screen = app.Screen.Do("tap " + DeletePhoto);
            Assert.Contains("¿Está seguro que desea eliminar esta foto?", screen);
            // Answering No to the confirmation keeps the photo on screen and its record in the
            // store.
            screen = app.Screen.Do("answer No");
            Assert.Contains("Nevera de la entrada", screen);
            lock (app.Store.Gate)
            {
                // Find converts each record's IDImagen to the type of 6001, which is int, before
                // comparing, so the number matches the stored value.
                Assert.NotNull(app.Store.Find("recursosActividad", "IDImagen", 6001));
            }

            app.Screen.Do("tap " + DeletePhoto);
            screen = app.Screen.Do("answer Si");
            Assert.Contains("El recurso fue eliminado correctamente", screen);
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("Aún no tienes archivos cargados en esta actividad.", screen);
            lock (app.Store.Gate)
            {
                Assert.Null(app.Store.Find("recursosActividad", "IDImagen", 6001));
            }

            // The approved photo of the ambassador mission stays.
            app.Screen.Do("back");
            app.Screen.Do("back");
            OpenMissionFromList("Embajador Polar");
            // The first activity of the other mission holds photo 5001 from the seed, already
            // approved. Its deletion is refused even after confirming, and the record stays.
            app.Screen.Do("pick ListViewEstado 1");
            app.Screen.Do("pick 1 1");
            app.Screen.Do("tap " + DeletePhoto);
            screen = app.Screen.Do("answer Si");
            Assert.Contains("El recurso ya fue aprobado y no se puede eliminar", screen);
            lock (app.Store.Gate)
            {
                Assert.NotNull(app.Store.Find("recursosActividad", "IDImagen", 5001));
            }
        }

        [Fact]
        public void VideoIsUploadedAndDeletedFromItsDetail()
        {
            // The named file is an .mp4, and the confirm page reads "Confirmar video" instead of
            // "Confirmar foto".
            Environment.SetEnvironmentVariable("NORLETRO_PHOTO", WriteFile("tienda.mp4", 3000));
            OpenActivity("Embajador Polar", 2);

            var screen = app.Screen.Do("tap " + Camera);
            Assert.Contains("== TakePhotoPage: Confirmar video ==", screen);
            app.Screen.Do("type Escribe una descripción Mi tienda por dentro");
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("Agregaste un nuevo / recurso a la actividad");
            app.Screen.Do("tap " + CloseSuccess);

            screen = app.Screen.Do("pick 1 1");
            Assert.Contains("== VideoDetailPage: Detalle de video ==", screen);
            // The video detail shows the uploaded file from the server's recursos path.
            Assert.Contains($"[web page {app.Url}recursos/5002.mp4]", screen);
            Assert.Contains("Mi tienda por dentro", screen);
            app.Screen.Do("tap Eliminar");
            screen = app.Screen.Do("answer Si");
            Assert.Contains("El recurso fue eliminado correctamente", screen);
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("Aún no tienes archivos cargados en esta actividad.", screen);
            lock (app.Store.Gate)
            {
                Assert.DoesNotContain(app.Store.List("recursosActividad").OfType<JObject>(), r => (int)r["IDActividad"] == 22);
                // After the deletion, activity 22 has no evidence left in the store, and the
                // account's activity 22 has IdEstado 54.
                Assert.Equal(54, (int)app.Store.List("cuentaActividades").OfType<JObject>().Single(a => (int)a["IDActividad"] == 22)["IdEstado"]);
            }
        }

        void Start(Action<Server.Store> arrange = null)
        {
            // The arrange step, when given, changes the freshly reset store before the app starts.
            app = AppSession.Start("ana", arrange);
        }

        string OpenMissions()
        {
            // Tests that needed a changed store have already called Start. This check keeps their
            // session instead of starting a second one.
            if (app == null)
            {
                Start();
            }
            Entry.Missions(app);
            // The app signals the loaded mission list by "[list 2]", then WaitIdle lets the counts
            // and rows settle before the text is read.
            app.Screen.WaitFor("[list 2]");
            app.Screen.WaitIdle();
            return app.Screen.Text;
        }

        void OpenMission(string name)
        {
            OpenMissions();
            OpenMissionFromList(name);
        }

        void OpenMissionFromList(string name)
        {
            var screen = app.Screen.Text;
            // Missions gives the names in list order, and adding 1 gives the row number that "pick
            // 2" expects. A name not in the list gives 0.
            var index = Missions(screen).ToList().IndexOf(name) + 1;
            app.Screen.Do("pick 2 " + index);
            app.Screen.WaitFor("== MissionDetailPage");
        }

        void OpenActivity(string mission, int activity)
        {
            OpenMission(mission);
            app.Screen.Do("pick ListViewEstado " + activity);
            app.Screen.WaitFor("== MissionActivityPage");
        }

        string WriteFile(string name, int size)
        {
            var path = Path.Combine(files, name);
            // The cast to byte wraps, so the content is 0 to 255 repeated; for 4000 bytes that is
            // 15 full runs and then 0 to 159.
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
            return path;
        }

        /// <summary>
        /// Joins the trimmed lines with " / ", so checks can span a line break.
        /// </summary>
        static string Lines(string screen) => string.Join(" / ", screen.Split('\n').Select(l => l.Trim()));

        // The first n tappables' names, in screen order.
        static string[] Taps(string screen, int n) => Regex.Matches(screen, @"\[tap ([^\]]+)\]").Select(m => m.Groups[1].Value).Take(n).ToArray();

        // The missions' names, in the order of the mission list (list 2).
        static string[] Missions(string screen) =>
            screen.Split('\n').SkipWhile(l => !l.StartsWith("[list 2]")).Skip(1).Where(l => Regex.IsMatch(l, @"^[ >] \d+\. ")).Select(l => l.Split(" | ")[4].Trim()).ToArray();
    }

    /// <summary>
    /// How the member reaches a job's first page: missions and receipts through a push
    /// notification that names them; product codes as their home menu item navigates.
    /// </summary>
    static class Entry
    {
        public static void Missions(AppSession app)
        {
            // WaitIdle lets the home settle before the push with Redirection "Misiones" arrives.
            // The method returns once the missions page title shows, not once its lists are
            // filled.
            app.Screen.WaitIdle();
            app.Screen.Do("push {\"Redirection\":\"Misiones\"}");
            app.Screen.WaitFor("== MissionsPage");
        }

        public static void Receipts(AppSession app)
        {
            // Same as Missions, but the "Facturas" push leads to BillsDetailPage.
            app.Screen.WaitIdle();
            app.Screen.Do("push {\"Redirection\":\"Facturas\"}");
            app.Screen.WaitFor("== BillsDetailPage");
        }

        /// <summary>The home's tile of menu 1064, which opens the code form (concept 54).</summary>
        public static void Codes(AppSession app)
        {
            // The tile is waited for because the home's menu fills only after loading.
            app.Screen.WaitFor("[tap Mis códigos]");
            app.Screen.Do("tap Mis códigos");
            app.Screen.WaitFor("== BillsDetailPage: Mis códigos");
        }
    }
}
