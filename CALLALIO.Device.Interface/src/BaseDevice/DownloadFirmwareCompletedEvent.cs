#region NameSpaces
using BaseDevice;
#endregion

namespace BaseDevice
{ 
}
