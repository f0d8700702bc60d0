// Stand-in for the Direct3D video renderer (Renderer.Core), outside code that no registry serves:
// draws RGB32 frames into a WPF bitmap; it does not take YUV frames, so the player asks the decoder
// for RGB32 (CheckFormat).
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Renderer.Core
{
    public enum FrameFormat
    {
        YUV420,
        RGB32
    }

    /// <summary>
    /// Extra drawing over the video; the stand-in keeps it and draws nothing with it.
    /// </summary>
    public interface IUVYRender
    {
    }

    /// <summary>
    /// Receives the planes of a YUV420 frame instead of the screen.
    /// </summary>
    public interface IRawDataRender
    {
        void OnRawDataCome(int width, int height, IntPtr y, IntPtr u, IntPtr v);
    }

    public interface IRenderSource : IDisposable
    {
        ImageSource ImageSource { get; }

        IUVYRender RenderAddin { get; set; }

        bool CheckFormat(FrameFormat format);

        bool SetupSurface(int width, int height, FrameFormat format);

        void Render(IntPtr frame);
    }

    /// <summary>
    /// The image keeps its ImageSource for its life; SetupSurface puts a bitmap of the frame size in it,
    /// Render copies a frame into the bitmap. Any thread may call; the work runs on the UI thread.
    /// </summary>
    public class D3DImageSource : IRenderSource
    {
        private readonly ImageDrawing drawing = new ImageDrawing();
        private WriteableBitmap bitmap;

        public D3DImageSource()
        {
            OnUI(() => ImageSource = new DrawingImage(drawing));
        }

        public ImageSource ImageSource { get; private set; }

        public IUVYRender RenderAddin { get; set; }

        public bool CheckFormat(FrameFormat format)
        {
            return format == FrameFormat.RGB32;
        }

        public bool SetupSurface(int width, int height, FrameFormat format)
        {
            if (!CheckFormat(format))
            {
                return false;
            }
            OnUI(() =>
            {
                bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr32, null);
                drawing.Rect = new Rect(0, 0, width, height);
                drawing.ImageSource = bitmap;
            });
            return true;
        }

        public void Render(IntPtr frame)
        {
            OnUI(() =>
            {
                if (bitmap != null)
                {
                    bitmap.WritePixels(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), frame,
                        bitmap.PixelWidth * bitmap.PixelHeight * 4, bitmap.PixelWidth * 4);
                }
            });
        }

        public void Dispose()
        {
            OnUI(() =>
            {
                drawing.ImageSource = null;
                bitmap = null;
            });
        }

        private static void OnUI(Action action)
        {
            var dispatcher = Application.Current == null ? null : Application.Current.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
