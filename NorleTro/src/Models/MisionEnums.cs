namespace NorleTro.Models
{
    /// <summary>
    /// Kind of a mission activity (IdTipoMision): 2 is the survey, 3 the recognition photo, 5 the
    /// video, as the pages test them.
    /// </summary>
    public enum TipoMisionActividad
    {
        TomarFoto = 1,
        ResponderEncuesta = 2,
        TomarFotoReconocimiento = 3,
        TomaAudio = 4,
        TomaVideo = 5
    }

    /// <summary>
    /// State of the account in an activity (CuentaActividadIdEstado), with the ids the missions
    /// list colours by: 55 in process, 56 not available, 57 accepted, 58 rejected, 59 in
    /// validation. Disponible has no id in the code; 54 is the one left below them.
    /// </summary>
    public enum EstadoActividadBonificacion
    {
        Disponible = 54,
        Proceso = 55,
        No_Disponible = 56,
        Aceptada = 57,
        Rechazada = 58,
        Validacion = 59
    }

    /// <summary>
    /// Rating of an uploaded resource (IdEstadoCalificacion); 12 is approved, as the detail pages
    /// test it, and rejected follows it.
    /// </summary>
    public enum StateCalificacion
    {
        Aprobado = 12,
        Rechazado = 13
    }
}
