/*
 * Plain holder of seven public fields, six strings and one int, with no methods.
 */
namespace ShowListe
{
    public class Table
    {
        public string tblNom;
        public string designation;
        public string description;
        public string vueListe;
        public string rubCle;
        public string arboRubrique;
        public int arboLongueur;
    }
}
