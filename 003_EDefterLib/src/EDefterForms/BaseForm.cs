/*
 * Abstract base for forms that expose save, refresh and clear operations, with flags saying
 * whether each is available, and that run long work off the UI thread behind a modal wait dialog.
 * The work runs on a BackgroundWorker, its result goes to the callback on the UI thread, and the
 * dialog closes when the work finishes or fails.
 */
using System;
using System.Windows.Forms;

namespace EDefterForms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class BaseForm : Form
    {
        public bool CanRefresh { get; protected set; }
        public bool CanSave { get; protected set; }
        public bool CanClear { get; protected set; }

        public abstract void SaveForm();
        public abstract void RefreshForm();
        public abstract void ClearForm();

        public void CreateBackgroundWorker<T>(Func<T> dowork, Action<T> callback, string dialogInfo)
        {

            var dialog =
                new PleaseWaitDialog(dialogInfo)
                {
                    StartPosition = Visible ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen,
                };



            var backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            backgroundWorker1.DoWork +=
                (sender, args) =>
                {

                    try
                    {

                        var result = dowork();


                        System.Threading.Thread.Sleep(100);


                        // Invoke runs the callback on the UI thread and waits for it, so the
                        // dialog stays open until the callback is done.
                        this.Invoke(callback, result);


                    }
                    catch (Exception)
                    {
                        // Closing the dialog before rethrowing lets ShowDialog return on failure;
                        // BackgroundWorker hands the exception to RunWorkerCompleted as Error.
                        dialog.DialogResult = DialogResult.OK;
                        throw;
                    }

                    dialog.DialogResult = DialogResult.OK;

                };
            // Invoke needs a window handle; a form that was never shown has none, so one is made
            // on the UI thread before the worker starts.
            if (!IsHandleCreated) CreateHandle();
            backgroundWorker1.RunWorkerAsync();
            // ShowDialog blocks the caller but keeps pumping messages, which lets the worker's
            // Invoke calls run.
            dialog.ShowDialog(this);


        }

        private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            System.ComponentModel.AsyncCompletedEventArgs ex = e;
            if (ex.Error != null)
            {
                throw ex.Error;
            }
        }
    }

}
