/*
 * Lets a caller choose how a path opens as a stream.
 */
using System;
using System.IO;

namespace ALBELOR.AV.Animation
{
	public interface IStreamProvidable
	{
		Func<String, Stream> OpenStreamForPath { get; set; }
	}
}
