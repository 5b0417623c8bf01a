namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public partial class PhotoService
    {
        /// <summary> 
        /// Require  variable of designer.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary> 
        /// Releases the resources of the designer components.
        /// </summary>
        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Method required for office code
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
