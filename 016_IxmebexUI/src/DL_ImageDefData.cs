/*
 * Pairs an image file reference with an image file string on a serializable DL_Entity, both copied
 * from the constructor.
 */
using System;

/**
 * ImageDef entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_ImageDefData : DL_Entity 
	{
		public DL_ImageDefData(string iref, string ifile) 
		{
			this.ImageFileReference = iref;
			this.ImageFile = ifile;
		}

		public string ImageFileReference { get; set; }
		public string ImageFile { get; set; }
	}
}
