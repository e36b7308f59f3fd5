using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Applications.Dialog
{
    public class BacklightForm : Form
    {
        public BacklightForm()
        {
        }
        public void Save()
        {
            throw new NotImplementedException();
        }
        public void Cancel()
        {
            throw new NotImplementedException();
        }
        public void Cycle()
        {
            throw new NotImplementedException();
        }
        public void Inc()
        {
            throw new NotImplementedException();
        }
        public void Dec()
        {
            throw new NotImplementedException();
        }
    }
}
