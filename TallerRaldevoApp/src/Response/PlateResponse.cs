/*
 * A vehicle's job entry; DisplayText joins the plate and the short task name into one label.
 */
namespace TallerRaldevoApp.Response
{
    public class PlateResponse
    {
        public int id { get; set; }
        public string matricula { get; set; }
        public int estadotrabajo { get; set; }
        public string fechaEntrada { get; set; }
        public string trabajoARealizar { get; set; }
        public string nombreModelo { get; set; }
        public string nombreMarca { get; set; }
        public string nombreTarea { get; set; }
        public string nombreCortoTarea { get; set; }

        public string DisplayText
        {
            get
            {
                // Example: "1234ABC" and "REV" give "1234ABC REV"; a null part becomes empty,
                // which leaves a trailing or leading space.
                return matricula + " " + nombreCortoTarea;
            }
        }
    }
}
