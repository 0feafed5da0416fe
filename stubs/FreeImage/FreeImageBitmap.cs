// Stand-in for FreeImage's FreeImageBitmap (FreeImageAPI): a multi-page bitmap read through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace FreeImageAPI
{
    public class FreeImageBitmap : IDisposable
    {
        private readonly Image _image;
        private readonly FrameDimension _dimension;

        public FreeImageBitmap(string filename)
        {
            // Read into memory so the file is not kept locked; an undecodable file throws here.
            _image = Image.FromStream(new MemoryStream(File.ReadAllBytes(filename)));
            _dimension = new FrameDimension(_image.FrameDimensionsList[0]);
        }

        public int FrameCount
        {
            get { return _image.GetFrameCount(_dimension); }
        }

        public void SelectActiveFrame(int frameIndex)
        {
            _image.SelectActiveFrame(_dimension, frameIndex);
        }

        // Keeps the file's resolution (96 dpi when it names none), which a plain copy here loses.
        public Bitmap ToBitmap()
        {
            Bitmap bitmap = new Bitmap(_image);
            bitmap.SetResolution(_image.HorizontalResolution > 0 ? _image.HorizontalResolution : 96,
                _image.VerticalResolution > 0 ? _image.VerticalResolution : 96);
            return bitmap;
        }

        public void Dispose()
        {
            _image.Dispose();
        }
    }
}
