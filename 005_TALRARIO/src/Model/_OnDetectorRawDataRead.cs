namespace TALRARIO.Model
{
    /// <summary>Defines delegate for _OnDetectorRawDataRead event handler</summary>
    public delegate void _OnDetectorRawDataRead(
        object sender,
        int channelIndex,
        double signalValuePhotoSample,
        double signalValuePhotoReference,
        double signalValueGeneralSample);
}
