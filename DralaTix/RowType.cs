namespace DralaTix
{
    // One line of a Bill of Material: read from a Magia sheet or from the Gartalio database.
    struct RowType
    {
        /// <summary>
        /// Being a struct, a row is copied whole on every assignment.
        /// </summary>
        public double dQuant;
        public string sDescp;
        public double dCode;
        public string sUPC;
        public string sLabId;
        public double dMatE;
        public double dLabE;
    }
}
