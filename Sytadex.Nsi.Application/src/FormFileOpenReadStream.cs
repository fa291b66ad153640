/*
 * Wraps an uploaded form file and exposes nothing but its read stream, passing each OpenReadStream
 * call through to the wrapped file.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace Sytadex.Nsi.Application
{
	public class FormFileOpenReadStream
	{
		private IFormFile _formFile;
		public FormFileOpenReadStream(IFormFile formFile)
		{
			_formFile = formFile;
		}

		public Stream OpenReadStream()
		{
			return _formFile.OpenReadStream();
		}
	}
}
