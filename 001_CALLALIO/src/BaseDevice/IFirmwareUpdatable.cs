namespace BaseDevice
{
}
