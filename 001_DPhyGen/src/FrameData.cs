/*
 * Holds one frame's description and pixel bytes: size, line layout, bit depth, start offsets,
 * compression settings, type flags, source file and timestamp. The copy constructor copies field
 * by field, so array and object fields end up shared between the copy and the source.
 */
using System;
using BelriTia;

public class FrameData
{
   public string    srcFileName = "";
   public int       videoFormat;
   public int       X;
   public int       Y;
   public int       bytesPerLine;
   public int       bitsPerPixel;
   public int       startPix;
   public int       startLine;
   /// <summary>
   /// Starts at 3 for the parameterless constructor; the copy constructor takes the source's value
   /// instead.
   /// </summary>
   public int       bayerType   = 3;
   public bool      interlaced;
   public bool      CSICompressEnable;
   public int       CSICompressBitsPerPixel;
   public int       videoErr;
   public int       dataType;
   public int       RGBBitOrder;
   public bool      noConvert;
   public byte[]    pixels;
   public DateTime  lastModifiedTime;
   public DSCImage  dscImage;
   public bool      isBinary;

   public FrameData()
   {
      // no-op
   }

   /// <summary>
   /// Copies all twenty fields. pixels is an array, so only the reference is copied and both
   /// objects use one buffer. A write into pixels through either object shows in the other until a
   /// new array is assigned. A null fdSrc throws on the first field read.
   /// </summary>
   public FrameData(FrameData fdSrc)
   {
      srcFileName             = fdSrc.srcFileName;
      videoFormat             = fdSrc.videoFormat;
      X                       = fdSrc.X;
      Y                       = fdSrc.Y;
      bytesPerLine            = fdSrc.bytesPerLine;
      bitsPerPixel            = fdSrc.bitsPerPixel;
      startPix                = fdSrc.startPix;
      startLine               = fdSrc.startLine;
      bayerType               = fdSrc.bayerType;
      interlaced              = fdSrc.interlaced;
      CSICompressEnable       = fdSrc.CSICompressEnable;
      CSICompressBitsPerPixel = fdSrc.CSICompressBitsPerPixel;
      videoErr                = fdSrc.videoErr;
      dataType                = fdSrc.dataType;
      noConvert               = fdSrc.noConvert;
      pixels                  = fdSrc.pixels;
      lastModifiedTime        = fdSrc.lastModifiedTime;
      dscImage                = fdSrc.dscImage;
      isBinary                = fdSrc.isBinary;
      RGBBitOrder             = fdSrc.RGBBitOrder;
   }
}
