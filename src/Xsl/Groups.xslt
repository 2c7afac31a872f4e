<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/WordGroups">
    <html>
      <head><title>Normnamen</title></head>
      <body>
        <h3>Normnamen: <xsl:value-of select="count(Group)" /> woordgroepen</h3>
        <table border="1">
          <tr><th>Normnaam</th><th>Woorden (aantal)</th></tr>
          <xsl:for-each select="Group">
            <tr>
              <td><xsl:value-of select="@name" /></td>
              <td>
                <xsl:for-each select="Word">
                  <xsl:value-of select="@name" /> (<xsl:value-of select="@count" />)<br />
                </xsl:for-each>
              </td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
