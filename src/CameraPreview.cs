/*
 * A Xamarin.Forms view for a camera preview. Its only bindable property picks the camera, and its
 * events and plain properties carry photo, touch, surface, rotation and preview-size data to
 * whoever subscribes. Each raising method checks for subscribers before invoking its event, and
 * some first store the value they carry so that handlers and later readers see the same state. The
 * two static size properties are shared by every instance.
 */
using System;
using Xamarin.Forms;

namespace Sydanix
{
    public enum CameraOptions { Rear }

    public class CameraPreview : View
    {
        public CameraOptions Camera
        {
            get { return (CameraOptions)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }
        /// <summary>
        /// Bindable backing store for Camera; unset values read back as Rear, the enum's only
        /// member.
        /// </summary>
        public static readonly BindableProperty CameraProperty =
            BindableProperty.Create(
                propertyName: "Camera",
                returnType: typeof(CameraOptions),
                declaringType: typeof(CameraPreview),
                defaultValue: CameraOptions.Rear);

        public delegate void TakePhotoHandler(object sender, Point[] puntos);

        public event TakePhotoHandler OnTakePhoto;
        /// <summary>
        /// Raises OnTakePhoto with this view as sender; with no subscribers the points are simply
        /// dropped.
        /// </summary>
        public void TakePhoto(Point[] puntos)
        {
            if (OnTakePhoto != null)
                OnTakePhoto(this, puntos);
        }

        public delegate void CameraPreview_TouchHandler(Int32 x, Int32 y);

        public event CameraPreview_TouchHandler OnCameraPreview_Touch;
        public void CameraPreview_Touch(Int32 x, Int32 y)
        {
            if (OnCameraPreview_Touch != null)
                OnCameraPreview_Touch(x, y);
        }

        public delegate void CameraPreview_SurfaceChangedHandler();

        public event CameraPreview_SurfaceChangedHandler OnCameraPreview_SurfaceChanged;
        public void CameraPreview_SurfaceChanged()
        {
            if (OnCameraPreview_SurfaceChanged != null)
                OnCameraPreview_SurfaceChanged();
        }

        public delegate void PictureCatch_AngleRotation_ChangeHandler(Int32 a);

        public Int32 maxWidth { get; set; }
        public Int32 maxHeight { get; set; }
        /// <summary>
        /// Static, so one value is shared by all CameraPreview instances, unlike the instance
        /// maxWidth and maxHeight.
        /// </summary>
        public static Int32 maxHeight_Static { get; set; }
        public static Int32 maxWidth_Static { get; set; }
        public Int32 angleRotation { get; set; }
        public Int32 WidthPixels { get; set; }
        public Int32 RealPixelsPreview { get; set; }
        public String fotoFullPath { get; set; }

        public event PictureCatch_AngleRotation_ChangeHandler OnPictureCatch_AngleRotation_Change;
        /// <summary>
        /// Stores the angle before raising the event, so a handler that reads angleRotation already
        /// sees the new value.
        /// </summary>
        public void PictureCatch_AngleRotation_Change(Int32 a)
        {
            angleRotation = a;
            if (OnPictureCatch_AngleRotation_Change != null)
                OnPictureCatch_AngleRotation_Change(angleRotation);
        }

        public delegate void OnRealPixelsPreview_ChangeHandler(Int32 a);

        /// <summary>
        /// Raised only from SetRealPixelsPreview, which first stores the value it carries.
        /// </summary>
        public event OnRealPixelsPreview_ChangeHandler OnRealPixelsPreview_Change;

        public delegate void FotoTomadaHandler(String fullPath);
        public event FotoTomadaHandler OnFotoTomada;
        public void FotoTomada(String fullPath)
        {
            fotoFullPath = fullPath;
            if (OnFotoTomada != null)
                OnFotoTomada(fotoFullPath);
        }

        public void SetRealPixelsPreview(double realPixelsPreview)
        {
            // The cast truncates toward zero, e.g. 719.8 becomes 719, and subscribers receive the
            // truncated value.
            RealPixelsPreview = (Int32)realPixelsPreview;
            if (OnRealPixelsPreview_Change != null)
                OnRealPixelsPreview_Change(RealPixelsPreview);
        }
    }
}
