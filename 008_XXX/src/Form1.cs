/*
 * A Windows Forms window accepts files dragged onto it, lists their paths in a read-only text box,
 * and raises onDropFile with the same paths. ComSourceInterfaces ties that event to the IDispatch
 * interface ITestEvt so COM clients can receive it. The form runs standalone through Main, or a
 * client creates it and calls runApp, which runs its message loop on a background STA thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing; // for Font
using System.Runtime.InteropServices;

namespace XXX
{
    // ================================================================
    // COMインターフェース定義
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITestEvt
    {
        /// <summary>
        /// DispId 1 is the dispatch ID through which COM clients receive onDropFile.
        /// </summary>
        [DispId(1)] // この場合、省略した方が綺麗
        void onDropFile(string paths);
    }


    // ================================================================
    // 制御対象クラス
    [Guid("E9B46F0B-7F1B-47B6-A744-56B492AEAC6B"),
    ComSourceInterfaces(typeof(ITestEvt))]
    public class FormX : Form
    {
        public delegate void TDelegate1(string paths);
        /// <summary>
        /// Its name matches ITestEvt's method so COM sinks bind to it; it stays null until a
        /// handler is attached.
        /// </summary>
        public event TDelegate1 onDropFile;

        TextBox textBox1;

        // ドラッグされてドロップ領域に来た時のイベント処理
        private void
          FormX_DragEnter(object sender, DragEventArgs evt)
        {
            // The effect set here decides whether DragDrop fires at all, so non-file data never
            // reaches the drop handler.
            if (evt.Data.GetDataPresent(DataFormats.FileDrop))    // ファイルのドロップか？
            {
                evt.Effect = DragDropEffects.All;       // ドロップを許可
            }
            else
            {
                evt.Effect = DragDropEffects.None;      // ドロップを許可しない
            }
        }

        // ドロップされた時のイベント処理
        private void
          FormX_DragDrop(object sender, DragEventArgs evt)
        {
            string[] stPath = (string[])evt.Data.GetData(
                DataFormats.FileDrop, false);   // ドロップされたデータを配列に読み出す
            string paths = "";
            string pathsCrLf = "";
            for (int i = 0; i < stPath.Length; i++)
            {
                // The event gets LF-separated paths, while the text box gets CRLF because a
                // multiline TextBox breaks lines only on CRLF; dropping a and b gives "a\nb\n" and
                // "a\r\nb\r\n".
                paths += stPath[i] + "\n";
                pathsCrLf += stPath[i] + "\r\n";
            }
            textBox1.Text = pathsCrLf;
            // onDropFileイベントを生起
            if (onDropFile != null)
            {
                onDropFile(paths);
            }
        }

        public FormX()
        {
            this.Width = 400;
            this.Height = 300;
            this.Text = "ファイル ドロップ テスト";

            // Without AllowDrop the drag events are never raised.
            this.AllowDrop = true;
            this.DragEnter += FormX_DragEnter;
            this.DragDrop += FormX_DragDrop;

            this.textBox1 = new TextBox();
            this.textBox1.ReadOnly = true;
            this.textBox1.Multiline = true;
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Width = ClientSize.Width;
            this.textBox1.Height = ClientSize.Height;
            // Anchoring on all sides keeps the box filling the client area as the window is
            // resized.
            this.textBox1.Anchor =
                AnchorStyles.Top | AnchorStyles.Bottom |
                AnchorStyles.Left | AnchorStyles.Right;

            // Only the size changes, to 12; the default family, style and unit are kept.
            textBox1.Font = new Font(textBox1.Font.Name, 12.0f,
                textBox1.Font.Style, textBox1.Font.Unit);

            this.Controls.Add(textBox1);
        }

        public void runApp()
        {
            // Runs the form's message loop on a background STA thread, as drag and drop needs, so the
            // calling client is not blocked.
            Thread thread = new Thread(new ParameterizedThreadStart(ThreadProc));
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive after the client exits.
            thread.IsBackground = true;
            thread.Start();
        }

        public void ThreadProc(Object stateInfo)
        {
            // This call blocks the STA thread until the form closes.
            Application.Run(this);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new FormX());
        }

        public string getInfo1()
        {
            return Application.ExecutablePath;
        }

    } // end of class

} // end of namespace
