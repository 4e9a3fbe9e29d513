/*
 * Empty base class for plain store data models; it adds no members.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class BaseModel
    {
        public BaseModel()
        {
        }
    }
}
