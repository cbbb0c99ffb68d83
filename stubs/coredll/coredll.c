/* Stand-in for Windows CE's coredll.dll: only DeleteObject, which src/SCAN/lib/BtScanLib.cs
   imports to free an OCR image. The Bt stand-in hands out no image, so there is nothing to free. */
int DeleteObject(void *object)
{
    (void)object;
    return 1;
}
