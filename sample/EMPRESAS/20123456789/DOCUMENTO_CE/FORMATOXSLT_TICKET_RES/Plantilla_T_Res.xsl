<?xml version="1.0" encoding="utf-8"?>
<!-- Short (resumen) ticket layout. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /></head>
      <body style="width: 280px">
        <p>R.U.C. <xsl:value-of select="//EmiNumDoc" /> - Ticket Res <xsl:value-of select="//ID_CE" /></p>
        <p>Fecha: <xsl:value-of select="//FEmision" /> - Total: <xsl:value-of select="//TotImporTotal" /></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
