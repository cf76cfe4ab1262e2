/*
 * Command-line sample that hands a presentation path, an output folder, an image format and an
 * optional size to Fnppt.WriteToFile. On failure it prints LastErrorMessage and returns 1; on
 * success it lists the folder's files and returns 0.
 */
namespace Ralvanex.Utilities.Example
{
    using System;
    using System.IO;

    /// <summary>
    /// Fnpptを使用して、スライド(PowerPointファイル)を画像ファイルに出力するサンプルです。
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 引数: pptFile outputDir PNG|JPG|BMP [width height]
        /// </summary>
        /// <param name="args">コマンドライン引数</param>
        /// <returns>成功したら0を、失敗したら1を返します。</returns>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("使い方: dotnet run --project example -- <pptFile> <outputDir> <PNG|JPG|BMP> [<width> <height>]");
                return 1;
            }

            Fnppt fnppt = new Fnppt();
            // Per the tests, an unknown format such as "gif" maps to PNG rather than failing.
            Fnppt.FileTypes fileType = Fnppt.GetFileType(args[2]);

            //サイズの指定があればそのサイズで、なければサイズを指定せずに出力する
            bool result;
            // With exactly four arguments the width is ignored, because the size overload needs
            // both values.
            if (args.Length >= 5)
            {
                // A non-numeric width or height makes int.Parse throw here, and nothing catches
                // it.
                result = fnppt.WriteToFile(args[0], args[1], fileType, int.Parse(args[3]), int.Parse(args[4]));
            }
            else
            {
                result = fnppt.WriteToFile(args[0], args[1], fileType);
            }

            if (!result)
            {
                Console.Error.WriteLine(fnppt.LastErrorMessage);
                return 1;
            }

            //出力したファイルを表示する
            foreach (string file in Directory.GetFiles(args[1]))
            {
                Console.WriteLine(file);
            }
            return 0;
        }
    }
}
