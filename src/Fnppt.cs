/*
 * Converts each slide of a PowerPoint file into a separate image file by driving the installed
 * PowerPoint application through late-bound COM automation. WriteToFile starts PowerPoint, opens
 * the presentation, walks its slides collection and exports every slide into the output directory,
 * then closes and releases everything in its finally block. The boolean result reports the
 * outcome, and on failure a message is stored in an instance field read through LastErrorMessage,
 * so the message always belongs to the most recent call on that instance. The two static helpers
 * map between the FileTypes enum and the lowercase extension string that also serves as the export
 * filter name.
 */
namespace Ralvanex.Utilities
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    

    /// <summary>
    /// Microsoft PowerPointを使用して、スライド(PowerPointファイル)を画像ファイルに出力するクラスです。
    /// </summary>
    public class Fnppt
    {
        /// <summary>
        /// 最後(直近)に発生したエラーメッセージを返します。
        /// </summary>
        public string LastErrorMessage
        {
            get
            {
                return _lastErrorMessage;
            }
        }
        /// <summary>
        /// Starts empty and is cleared again at the start of each WriteToFile call, so an empty
        /// value after a true result means no error.
        /// </summary>
        private string _lastErrorMessage = string.Empty;

        /// <summary>
        /// Fnpptの新しいインスタンスを初期化します。
        /// </summary>
        public Fnppt()
        { }

        /// <summary>
        /// 指定したスライド(PowerPointファイル)を指定のサイズ、指定の形式で指定したディレクトリにスライドごとの画像ファイルを出力します。
        /// </summary>
        /// <param name="pptFile">画像ファイルを出力するスライドが存在するPowerPointファイル</param>
        /// <param name="outputDir">画像ファイルの出力先となるディレクトリのパス</param>
        /// <param name="fileType">出力する画像ファイルの形式</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        public bool WriteToFile(string pptFile, string outputDir, FileTypes fileType)
        {
            // Width and height of 0 are passed unchanged to the slide Export call; this overload
            // applies no size of its own.
            return WriteToFile(pptFile, outputDir, fileType, 0, 0);
        }

        /// <summary>
        /// 指定したスライド(PowerPointファイル)を指定のサイズ、指定の形式で指定したディレクトリにスライドごとの画像ファイルを出力します。
        /// </summary>
        /// <param name="pptFile">画像ファイルを出力するスライドが存在するPowerPointファイル</param>
        /// <param name="outputDir">画像ファイルの出力先となるディレクトリのパス</param>
        /// <param name="fileType">出力する画像ファイルの形式</param>
        /// <param name="width">出力する画像ファイルの幅(ピクセル単位)</param>
        /// <param name="height">出力する画像ファイルの高さ(ピクセル単位)</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        public bool WriteToFile(string pptFile, string outputDir, FileTypes fileType, int width, int height)
        {
            // Cleared first so that a message left by an earlier failed call is not reported after
            // this one.
            this._lastErrorMessage = string.Empty;

            //Microsoft PowerPointをオートメーションで利用するので、オブジェクトを初期化しておく
            object app = null;
            object presentations = null;
            object slides = null;
            object pptObj = null;

            try
            {
                //出力先ディレクトリを作成する
                Directory.CreateDirectory(outputDir);

                //Microsoft PowerPointを起動する
                Type appType;
                try
                {
                    // Resolves PowerPoint by its registered ProgID; a missing registration or a
                    // failed start lands in the catch below instead of the generic outer handler.
                    appType = Type.GetTypeFromProgID("PowerPoint.Application");
                    //オートメーション サーバをインスタンス化
                    app = Activator.CreateInstance(appType);
                }
                catch
                {
                    this._lastErrorMessage = "PowerPointが起動できません。PowerPointがインストールされているかどうかを確認してください。";
                    // The finally block still runs, but app is still null, so it has nothing to
                    // release.
                    return false;
                }

                //プレゼンテーションを開く
                presentations = app.GetType().InvokeMember("Presentations", BindingFlags.GetProperty, null, app, null);
                // Presentations.Open takes positional arguments: the path, then ReadOnly true,
                // Untitled false and WithWindow false, so the file opens read-only without a
                // visible window.
                pptObj = presentations.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, presentations, new object[] { pptFile, true, false, false });

                //出力する画像ファイルのファイルタイプ
                string type = GetFileTypeString(fileType);

                //スライド一覧を取り出す
                slides = pptObj.GetType().InvokeMember("Slides", BindingFlags.GetProperty, null, pptObj, null);

                //スライドを画像化する
                int slidesCount = (int)slides.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, slides, null);
                // PowerPoint collections are indexed from 1, so the loop runs from 1 to Count
                // inclusive; a presentation with no slides exports nothing and still returns true.
                for (int n = 1; n <= slidesCount; n++)
                {
                    object slide = null;
                    // For slide 3 exported as FileTypes.JPG the name becomes slide0003.jpg; the
                    // four-digit padding keeps alphabetical order equal to slide order up to slide
                    // 9999.
                    string fileName = string.Empty;

                    //スライドを取り出す
                    slide = slides.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, slides, new object[] { n });

                    //出力先ファイル名
                    fileName = Path.Combine(outputDir, string.Format("slide{0:0000}.{1}", n, type));

                    //スライド(画像化したスライド)の保存
                    slide.GetType().InvokeMember("Export", BindingFlags.InvokeMethod, null, slide, new object[] { fileName, type, width, height });

                    // Each slide is released right after its export so references do not pile up
                    // across the loop.
                    if (slide != null)
                    {
                        //スライドオブジェクトの解放
                        Marshal.FinalReleaseComObject(slide);
                        slide = null;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure outside the startup catch, such as creating the directory, opening
                // the file or exporting a slide, ends here with one generic message, and the
                // exception detail is discarded.
                this._lastErrorMessage = "ファイル出力中にエラーが発生しました。";
                return false;
            }
            finally
            {
                //オブジェクトの解放
                try
                {
                    // Each release sits in its own try so that a failing step does not skip the
                    // ones after it.
                    if (slides != null)
                    {
                        Marshal.FinalReleaseComObject(slides);
                        slides = null;
                    }
                }
                catch { }

                //オブジェクトの解放
                try
                {
                    if (presentations != null)
                    {
                        Marshal.FinalReleaseComObject(presentations);
                        presentations = null;
                    }
                }
                catch { }

                //プレゼンテーションを閉じる(保存しない)
                try
                {
                    if (pptObj != null)
                    {
                        pptObj.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, pptObj, null);
                        Marshal.FinalReleaseComObject(pptObj);
                        pptObj = null;
                    }
                }
                catch { }

                //Microsoft PowerPointを終了させてオブジェクトを破棄する
                try
                {
                    if (app != null)
                    {
                        // Quit runs last, after the presentation has been closed without saving,
                        // so the PowerPoint instance started above is told to exit before the
                        // method returns.
                        app.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, app, null);
                        Marshal.FinalReleaseComObject(app);
                        app = null;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 指定した画像ファイル名の形式を返します。
        /// </summary>
        /// <param name="fileType">画像ファイルの形式</param>
        /// <returns>指定した画像ファイルの形式に基づいた形式の文字列</returns>
        public static string GetFileTypeString(FileTypes fileType)
        {
            try
            {
                // Enum.GetName returns null for a value outside the enum, for example
                // (FileTypes)7, and ToLower on null throws, which the catch turns into "png";
                // FileTypes.JPG gives "jpg".
                return Enum.GetName(typeof(FileTypes), fileType).ToLower();
            }
            catch
            {
                return "png";
            }
        }

        /// <summary>
        /// 指定した画像ファイルの形式を表す文字列から、画像ファイルの形式を返します。
        /// </summary>
        /// <param name="typeString">画像ファイルの形式を表す文字列</param>
        /// <returns>指定した文字列が表す画像ファイルの形式</returns>
        public static FileTypes GetFileType(string typeString)
        {
            try
            {
                // Parsing ignores case, so "jpg", "Jpg" and "JPG" all give FileTypes.JPG; null or
                // an unknown name such as "gif" throws and falls back to PNG.
                return (FileTypes)Enum.Parse(typeof(FileTypes), typeString, true);
            }
            catch
            {
                return FileTypes.PNG;
            }
        }


        #region "Enums"

        /// <summary>
        /// 出力する画像ファイルの形式
        /// </summary>
        public enum FileTypes
        {
            /// <summary>
            /// PNG形式の画像ファイル
            /// </summary>
            PNG,

            /// <summary>
            /// JPEG形式の画像ファイル
            /// </summary>
            JPG,

            /// <summary>
            /// ビットマップ形式の画像ファイル
            /// </summary>
            BMP
        }

        #endregion
    }
}
