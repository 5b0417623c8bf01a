namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
}
