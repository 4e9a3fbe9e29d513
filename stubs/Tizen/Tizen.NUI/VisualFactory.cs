// Stand-in for NUI's visual factory: nothing is drawn, so there are no shaders to prepare.
namespace Tizen.NUI
{
    public class VisualFactory
    {
        public static VisualFactory Instance { get; } = new VisualFactory();

        public void UsePreCompiledShader()
        {
        }
    }
}
