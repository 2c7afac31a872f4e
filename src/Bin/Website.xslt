<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/Archieven">
    <html>
      <head>
        <title>Transcripties</title>
        <style>.Persoon { color: darkred } .Plaats { color: darkgreen } .Jaar { color: darkblue } .Trefwoord { font-style: italic }</style>
      </head>
      <body>
        <h1>Transcripties</h1>
        <xsl:apply-templates select="Archief" />
      </body>
    </html>
  </xsl:template>
  <xsl:template match="Archief">
    <h2><xsl:value-of select="Naam" /></h2>
    <p><xsl:value-of select="Omschrijving" /></p>
    <xsl:apply-templates select="Inventaris" />
  </xsl:template>
  <xsl:template match="Inventaris|Sub">
    <h3><xsl:value-of select="concat(Nummer, '. ', Naam, ' (', Datum, ')')" /></h3>
    <xsl:apply-templates select="Sub|Folio" />
  </xsl:template>
  <xsl:template match="Folio">
    <h4>Folio <xsl:value-of select="@Nummer" /></h4>
    <xsl:apply-templates select="Transcriptie" />
  </xsl:template>
  <xsl:template match="Transcriptie">
    <div><xsl:apply-templates /></div>
  </xsl:template>
  <xsl:template match="p">
    <p><xsl:apply-templates /></p>
  </xsl:template>
  <xsl:template match="br">
    <br />
  </xsl:template>
  <xsl:template match="Persoon|Plaats|Jaar|Trefwoord">
    <span class="{name()}"><xsl:apply-templates /></span>
  </xsl:template>
</xsl:stylesheet>
