/*
 * Supplies a logo image as a data URI string. The constructor reads the string from a text file at
 * a relative resources path, which resolves against the process's current working directory. If
 * that file or its directory is missing, it falls back to the embedded JPEG data URI instead.
 * Snapshot.Render uses this value when no snapshot attachment exists, and each new instance reads
 * the file again.
 */
using System;
using System.IO;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class MoonshineLogo
    {
        public MoonshineLogo()
        {
            try
            {
                // The file's whole text is used as it is, with no trimming or checking. It must
                // therefore already be a complete data URI, including the "data:...;base64,"
                // prefix that the fallback below carries.
                Base64 = File.ReadAllText(@"Resources\PdfGenerator\Project\Source\html\images\moonshinelogo.txt");
            }
            catch (IOException e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                //default logo in case the file is not found

                Base64 = "data:image/jpeg;base64,/9j/4AAQSkZJRgABAQEAYABgAAD/2wBDAAIBAQIBAQICAgICAgICAwUDAwMDAwYEBAMFBwYHBwcGBwcICQsJCAgKCAcHCg0KCgsMDAwMBwkODw0MDgsMDAz/2wBDAQICAgMDAwYDAwYMCAcIDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAz/wAARCAAmAEcDASIAAhEBAxEB/8QAGwABAAIDAQEAAAAAAAAAAAAAAAIIAQcJAwX/xAAtEAAABQQBAwMDBAMAAAAAAAABAgMEBQAGBxEIEiExCRMUIkFxQlHB4SMy0f/EABcBAAMBAAAAAAAAAAAAAAAAAAABAgP/xAAnEQABAwIDCAMAAAAAAAAAAAABAAIRMfAhQVESImFxgaGxwTJikf/aAAwDAQACEQMRAD8A79mP0h/ysAsH37VEe4f1VP8A1k8LWBlPjgVrNY/sG7cjXY9a2LZkhPW6zlHUO7k3BETLIHXTMKYIJCq6Hp0Gm2x8VDnERA4dclTYzVwgVAaAcBGqgcDcYwfBrk7kLj/bTEImw3EUwvqymBdCm0SOX4MmgQfI9DpBBwbz9Ul9t1vvOHEvFfJtSONkjGmP8hDDgp8Abmt1nLCy9zp9z2vkJn6OvoJ1dOt9Bd70FW764i/BwUNmjq2fC2J7oBWPfLuqKeixwmwzb/EPHt/R+I8YsL6avJgUbib2uxSlkdSb5AOl0VIFQ0lpPsb/AE+nx2plviDiXAfqv4zyQ5xXjcyOXCOoQ8oe3WfyYy6WorSrORIoKQiRw4SI/IdYpiqHURbbEwgXUtdJA1vvTmlO6XXxPQYq9nul3UgN1VSf1QeNWOuYWdcH4xnrFsm5rguOaNLyUnIwzZ5JRNuRRiPHKaaxyGURScuxYtDgUQA5HiofcRC4dkWVD44tOOgbfiYyBg4huRowjo5qRq0ZIkKBSJJJJgBCEKUAAClAAAAAAptktk62fXMFU6sBfVpSlNC81D9I9/x+a59cjc54R5teptauHbgytAMmmJ2SskVjD5EPAS0jdTxVVggxQUZukXQrtW6T33UUj9YC+RKcNCJR6DnL1fzXmKH7a7+e3kaWAcCaIPxIFSudPOyAw36ZuX8N5WNk6Th7kt24is30bfGWpWbdSVuyGmMgZq1ln6xjAgqozdHFuTq0yDe9AFXEvvnLhPE9qW7OXRmLFttQd4txeQMhK3WwZtZtEAIYVWqqipSrkAFExEyYmDRyjvuG9qAT9vzQiQFDXj8dqUnZg69tPfMlEDalUV9Fbm1hm4eIWPLBj8uYxfX06dzAI243ulirLLdUm9XDpalVFUdo/wCTsXuT6vHet+eojg6SzzxTn2dtpomva21G9z2mqft7MxHrEdtdG8lA6iXtGEP0KnDQgIhW8BT2P8a81FRLqLSe07MNMHI6HI9EMgETT0qa+mhk9hz2yle/J1i1fN7dn2LGzrKTdpCmonGtSfIfKiAgAgopJOF0D67CEakH6djcxPzUSpgUf6qZQ0FaOIndEC/OJUtBkk1Nj8GCzSlKSpPvQfNKUkLAVmlKYQlKUoQoiG6kAaClKlqEpSlUhf/Z";

            }
        }

        /// <summary>
        /// Despite its name, this holds a full data URI, not bare Base64 text.
        /// </summary>
        public String Base64 { get; set; }
    }
}
