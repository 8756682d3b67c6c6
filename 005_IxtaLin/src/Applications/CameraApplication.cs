/*
 * Holds an installed application's name, fixed at construction.
 */
namespace IxtaLin.Applications
{
    public class CameraApplication
    {
        public CameraApplication(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
