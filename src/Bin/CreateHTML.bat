#!/bin/sh
# Makes the website ../index.html from ../Xml/Archieven.xml: each archive, inventory, sub and folio
# with its transcription. Runs in the program's Bin folder; Debian's xsltproc does the work.
exec xsltproc -o ../index.html Website.xslt ../Xml/Archieven.xml
