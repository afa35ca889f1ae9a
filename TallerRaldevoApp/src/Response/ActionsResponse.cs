/*
 * One recorded action on a job, linked to it by idtrabajo and matricula, with the time spent, an
 * image field and notes.
 */
namespace TallerRaldevoApp.Response
{
    public class ActionsResponse
    {
        public int id { get; set; }
        public int tipoAccion { get; set; }
        /// <summary>
        /// Kept as a raw string, so nothing here checks that it holds a valid date.
        /// </summary>
        public string instante { get; set; }
        public string matricula { get; set; }
        public int idtrabajo { get; set; }
        public string nombreTarea { get; set; }
        public string nombreCortoTarea { get; set; }
        public int segundosInvertidosEnTrabajo { get; set; }
        public string actionImg { get; set; }
        public string observaciones { get; set; }
    }
}
